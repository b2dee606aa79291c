/*
 * Draws an end-of-level score screen with immediate-mode GUI once Activate is called, adding the
 * bonuses to the total one at a time. A stage field drives the sequence. Stage 0 seeds the
 * animation and stage 1 waits. Stages 2 to 5 each add one bonus to totalScore, count it up over
 * about two seconds and then slide its label to a final spot. Stage 6 shows save status, level-up
 * or next-bonus text and rankings. Every count and slide is timed from startTime, which is reset
 * when a stage begins; callers report progress through ScoreSaved and RanksUpdated and can poll
 * CanExit.
 */
using Steamworks;
using UnityEngine;

public class GuiEnd : MonoBehaviour {
	/// <summary>
	/// Seconds stage 1 waits, showing only the base score, before the first bonus is added.
	/// </summary>
	private const float delay = 2f;
	/// <summary>
	/// Seconds from a stage's start before its label may slide; each count-up also takes about two
	/// seconds, so the slide begins roughly as counting ends.
	/// </summary>
	private const float timedelay = 2f;
	/// <summary>
	/// Pixels a bonus label moves per axis on each OnGUI pass; moves are not clamped, so a label
	/// can stop up to 6 px past its target.
	/// </summary>
	private const float moveSpeed = 7f;
	
	/// <summary>
	/// Picks the lose label in Activate and hides the tilted progress percentage; when false, the
	/// win label and progress are shown.
	/// </summary>
	public bool isDead = true;
	public bool isNewBest = true;
	public bool isLevelup = true;
	public UnityEngine.GUISkin WindowSkin;
	public Texture NewBestScore;
	public Texture LevelUpTexture;
	public Texture ContinueTexture;

	private float lastScreenWidth;
	/// <summary>
	/// Animation step: 0 not started, 1 base score, 2 to 5 the time, life, eggs and food bonuses, 6
	/// finished.
	/// </summary>
	private int stage;
	/// <summary>
	/// Time.timeSinceLevelLoad when the current stage began; CanExit measures from it too.
	/// </summary>
	private float startTime;
	
	/// <summary>
	/// Raised by each bonus as its stage begins, so it runs ahead of the value on screen while
	/// counting.
	/// </summary>
	public int totalScore;
	public int timeBonus;
	public int lifeBonus;
	public int eggsBonus;
	public int foodBonus;
	public int progress;
	public int contribution;
	public string timeBonusString;
	public string lifeBonusString;
	public string eggBonusString;
	public string foodBonusString;
	public string lastError;
	public int playerLevel;
	public int score2Levelup;
	public string ratingString;
	public string opponentString;
	
	public AudioClip soundScore;
	
	private GameObject looseLabel;
	private GameObject winLabel;
	/// <summary>
	/// Shown total while counting, rebuilt each pass as animatedFrom plus elapsed seconds times
	/// delta; delta is half the bonus, so the count spans two seconds.
	/// </summary>
	private int animatedTotalScore;
	private int animatedFrom;
	private float delta;
	/// <summary>
	/// The Final rects are slide targets; the four moving bonus rects all start at one spot below
	/// centre.
	/// </summary>
	private Rect scoreRect, scoreTitleRect, scoreTimeRect, scoreTimeRectFinal, scoreLifeRect, scoreLifeRectFinal, scoreEggsRect, scoreEggsRectFinal, scoreFoodRect, scoreFoodRectFinal, nextBonusRect, countryContributionRect, nextOpponentRect, ratingRect, scoreCompleteRect;
	/// <summary>
	/// Value on the current stage's bonus label; reset to 0 whenever a stage begins.
	/// </summary>
	private float currentLblValue;
	private bool activated;
	private bool scoreSaved;
	private bool ranksUpdated;
	/// <summary>
	/// Time.time before which the score sound may not play again.
	/// </summary>
	private float scorePlayed;

	/// <summary>
	/// Finds the two result labels by child name and hides both until Activate shows the one
	/// matching isDead.
	/// </summary>
	void Awake() {
		looseLabel = gameObject.transform.FindChild ("LooseLabel").gameObject;
		looseLabel.SetActive (false);
		winLabel = gameObject.transform.FindChild ("WinLabel").gameObject;
		winLabel.SetActive (false);
	}
	
	/// <summary>
	/// Rebuilds all layout rects when the screen width changes, including the first call since
	/// lastScreenWidth starts at 0; this also puts the moving rects back at their start, restarting
	/// any slide in progress.
	/// </summary>
	void FixedUpdate () {
		if (lastScreenWidth != Screen.width) {
			lastScreenWidth = Screen.width;
			
			scoreRect = new Rect(Screen.width * 0.5f - 300, 125, 600, 200);
			scoreTitleRect = new Rect(Screen.width * 0.5f - 300, 130, 600, 100);
			scoreCompleteRect = new Rect(Screen.width * 0.5f + 140, 110, 200, 100);
			
			scoreTimeRectFinal = new Rect(Screen.width * 0.5f - 500, 210, 600, 100);
			scoreLifeRectFinal = new Rect(Screen.width * 0.5f - 100, 210, 600, 100);
			scoreEggsRectFinal = new Rect(Screen.width * 0.5f - 500, 290, 600, 100);
			scoreFoodRectFinal = new Rect(Screen.width * 0.5f - 100, 290, 600, 100);
			// One shared start rect; Rect is a struct, so each field gets its own copy and moves
			// on its own.
			scoreEggsRect = scoreLifeRect = scoreTimeRect = scoreFoodRect = new Rect(Screen.width * 0.5f - 300, 420, 600, 100);
			nextBonusRect = new Rect(Screen.width * 0.5f - 400, 300, 800, 200);
			ratingRect = new Rect(Screen.width * 0.5f - 490, 180, 600, 100);
			nextOpponentRect = new Rect(Screen.width * 0.5f - 80, 180, 600, 100);
			countryContributionRect = new Rect(Screen.width * 0.5f - 300, 20, 600, 100);
		}
	}

	/// <summary>
	/// Nothing is drawn until Activate; the window extends past every screen edge so its frame is
	/// off screen.
	/// </summary>
	void OnGUI() {
		if (activated) {
			GUI.skin = WindowSkin;
			Rect positionFixedFullScreen = new Rect(-10, -20, Screen.width + 30, Screen.height + 30);
			GUILayout.Window(547, positionFixedFullScreen, DoShowGui, string.Empty, new GUILayoutOption[0]);
		}
	}
	
	private void DoShowGui(int window) {
		GUILayout.BeginHorizontal(new GUILayoutOption[0]);
		GUILayout.EndHorizontal();
		
		// The progress percentage is tilted 10 degrees about its rect centre, and the rotation is
		// undone so later labels draw upright.
		if (!isDead) {
			GUIUtility.RotateAroundPivot(10, scoreCompleteRect.center);
			
			var outText = progress + "%";
			// Each text is drawn twice at the same rect with two styles, the second over the
			// first.
			GUI.Label(scoreCompleteRect, outText, "LabelBig2");
			GUI.Label(scoreCompleteRect, outText, "LabelBig");
			GUIUtility.RotateAroundPivot(-10, scoreCompleteRect.center);
		}
		
		// First pass: animatedTotalScore already equals totalScore, so the base score shows at
		// once and AnimateTotalScore reports done.
		if (stage == 0) {
			animatedTotalScore = totalScore;
			animatedFrom = totalScore;
			stage = 1;
			startTime = Time.timeSinceLevelLoad;
			delta = totalScore / 2f;
		}
		
		float currTime = Time.timeSinceLevelLoad - startTime;
		
		if (isNewBest && stage > 5) {
			GUI.Label(new Rect(Screen.width * 0.5f - 230, 150, 512, 64), NewBestScore);
		} else {
			GUI.Label(scoreTitleRect, "Total Score", "LabelBig4");
			GUI.Label(scoreTitleRect, "Total Score", "LabelBig3");
		}
		
		// Called before the early returns so the total is drawn on every pass.
		bool scoreAnimatedComplete = AnimateTotalScore(currTime);

		// Stage 1 waits out delay seconds with only the title and total visible.
		if (currTime < delay && stage == 1) {
			return;
		}
		
		// Bonus labels stay until all four have slid, four seconds have passed and the score is
		// saved; after that a level-up texture can take their place.
		if (stage < 6 || currTime < 4 || !scoreSaved) {
			AnimateLabel(currTime, timeBonus, timeBonusString, scoreTimeRect, 2);
			AnimateLabel(currTime, lifeBonus, lifeBonusString, scoreLifeRect, 3);
			AnimateLabel(currTime, eggsBonus, eggBonusString, scoreEggsRect, 4);
			AnimateLabel(currTime, foodBonus, foodBonusString, scoreFoodRect, 5);
		} else if (isLevelup) {
			GUI.Label(new Rect(Screen.width * 0.5f - 230, 260, 512, 128), LevelUpTexture);
		}
		
		if (scoreAnimatedComplete) {
			// Stages advance only once the shown total reaches totalScore. Example: base 1000 and
			// timeBonus 500 give delta 250, so one second into stage 2 the total reads 1250 and
			// the time label 250.
			if (stage == 1) {
				stage = 2;
				startTime = Time.timeSinceLevelLoad;
				animatedFrom = totalScore;
				totalScore += timeBonus;
				delta = timeBonus / 2f;
				currentLblValue = 0;
			} else if (stage == 2) {
				if (currTime < timedelay) {
					return;
				}

				// Time label slides left and up: x needs 200 px, so 29 steps of 7 end 3 px past
				// it, and y needs 210 px, exactly 30 steps.
				if (scoreTimeRect.x > scoreTimeRectFinal.x) {
					scoreTimeRect.x -= moveSpeed;
				}
				
				if (scoreTimeRect.y > scoreTimeRectFinal.y) {
					scoreTimeRect.y -= moveSpeed;
				}
				
				if (scoreTimeRect.x <= scoreTimeRectFinal.x && scoreTimeRect.y <= scoreTimeRectFinal.y) {
					stage = 3;
					startTime = Time.timeSinceLevelLoad;
					animatedFrom = totalScore;
					totalScore += lifeBonus;
					delta = lifeBonus / 2f;
					currentLblValue = 0;
				}
			} else if (stage == 3) {
				if (currTime < timedelay) {
					return;
				}
				
				// Life label slides right and up into the slot beside the time label.
				if (scoreLifeRect.x < scoreLifeRectFinal.x) {
					scoreLifeRect.x += moveSpeed;
				}
				
				if (scoreLifeRect.y > scoreLifeRectFinal.y) {
					scoreLifeRect.y -= moveSpeed;
				}
				
				if (scoreLifeRect.x >= scoreLifeRectFinal.x && scoreLifeRect.y <= scoreLifeRectFinal.y) {
					stage = 4;
					startTime = Time.timeSinceLevelLoad;
					animatedFrom = totalScore;
					totalScore += eggsBonus;
					delta = eggsBonus / 2f;
					currentLblValue = 0;
				}
			} else if (stage == 4) {
				if (currTime < timedelay) {
					return;
				}
				
				// Eggs label slides left and up; y needs only 130 px here.
				if (scoreEggsRect.x > scoreEggsRectFinal.x) {
					scoreEggsRect.x -= moveSpeed;
				}
				
				if (scoreEggsRect.y > scoreEggsRectFinal.y) {
					scoreEggsRect.y -= moveSpeed;
				}
				
				if (scoreEggsRect.x <= scoreEggsRectFinal.x && scoreEggsRect.y <= scoreEggsRectFinal.y) {
					stage = 5;
					startTime = Time.timeSinceLevelLoad;			
					animatedFrom = totalScore;
					totalScore += foodBonus;
					delta = foodBonus / 2f;
					currentLblValue = 0;
				}
			} else if (stage == 5) {
				if (currTime < timedelay) {
					return;
				}
				
				// Food label slides right and up beside the eggs label.
				if (scoreFoodRect.x < scoreFoodRectFinal.x) {
					scoreFoodRect.x += moveSpeed;
				}
				
				if (scoreFoodRect.y > scoreFoodRectFinal.y) {
					scoreFoodRect.y -= moveSpeed;
				}
				
				// startTime is not reset for stage 6, so the timings below count from the start of
				// stage 5.
				if (scoreFoodRect.x >= scoreFoodRectFinal.x && scoreFoodRect.y <= scoreFoodRectFinal.y) {
					stage = 6;
				}
			}
		}

		// Status text waits until 4 s into that window; the saving message changes after 10 s.
		if (stage > 5 && currTime > 4) {
			string nextBonusText = string.Empty;
			if (!scoreSaved) {
				if (currTime < 10) {
					nextBonusText = "Saving score, please wait...";
				} else {
					nextBonusText = "Still saving...";
				}
			} else if (!string.IsNullOrEmpty(lastError)) {
				nextBonusText = "Sorry, your score was not published, error:\n" + lastError;
			} else if (isLevelup) {
				// A level-up shows what the new level unlocked; otherwise the points still needed
				// and the next level's rewards are shown.
				nextBonusText = GetReceivedBonusDescription(playerLevel);
			} else {
				nextBonusText = string.Format("Next Bonus in: {0} [lvl {1}]\nYou will get:\n{2}", score2Levelup, playerLevel + 1, GetBonusDescription(playerLevel + 1));
			}
			
			GUI.Label(nextBonusRect, nextBonusText, "LabelBig6");
			GUI.Label(nextBonusRect, nextBonusText, "LabelBig5");
			
			// Continue appears once the score is saved, or otherwise after 13 s, the same delay
			// CanExit uses.
			if (scoreSaved || (stage > 5 && currTime > 13)) {
				GUI.Label(new Rect(Screen.width * 0.5f - 220, Screen.height - 100, 512, 64), ContinueTexture);
			}
			
			if (isNewBest && ranksUpdated) {
				GUI.Label(ratingRect, ratingString, "LabelSmall2");
				GUI.Label(ratingRect, ratingString, "LabelSmall1");
				GUI.Label(nextOpponentRect, opponentString, "LabelSmall2");
				GUI.Label(nextOpponentRect, opponentString, "LabelSmall1");
			}
		}
	}

	/// <summary>
	/// True once all labels have slid and 13 s have passed since stage 5 began, whether or not the
	/// score was saved.
	/// </summary>
	public bool CanExit {
		get { return stage > 5 && Time.timeSinceLevelLoad - startTime > 13; }
	}
	
	/// <summary>
	/// Returns true and draws totalScore once the shown total has caught up; until then it draws
	/// the interpolated value and returns false.
	/// </summary>
	private bool AnimateTotalScore(float currTime) {
		if (animatedTotalScore < totalScore) {
			animatedTotalScore = animatedFrom + (int)(currTime * delta);
			GUI.Label(scoreRect, animatedTotalScore.ToString("00000"), "LabelBig2");
			GUI.Label(scoreRect, animatedTotalScore.ToString("00000"), "LabelBig");
			
			// Limits the score sound to one play per 0.2 s while counting.
			if (scorePlayed < Time.time) {
				scorePlayed = Time.time + 0.2f;
				audio.PlayOneShot(soundScore);
			}
		} else {
			GUI.Label(scoreRect, totalScore.ToString("00000"), "LabelBig2");
			GUI.Label(scoreRect, totalScore.ToString("00000"), "LabelBig");
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Draws nothing before its own stage, counts up from 0 with the same delta as the total during
	/// it, and shows endValue afterwards; the rect arrives by value, so each call draws wherever
	/// DoShowGui has moved the field.
	/// </summary>
	private bool AnimateLabel(float currTime, int endValue, string label, Rect rectLbl, int stageStart) {
		if (stage < stageStart) {
			return false;
		}
		
		// currentLblValue is shared by all four labels; the stage check keeps earlier labels on
		// their final value.
		if (currentLblValue < endValue && stage == stageStart) {
			currentLblValue = (int)(currTime * delta);
			var outText = label + currentLblValue.ToString("0000");
			GUI.Label(rectLbl, outText, "LabelBig6");
			GUI.Label(rectLbl, outText, "LabelBig5");
		} else {
			var outText = label + endValue.ToString("0000");
			GUI.Label(rectLbl, outText, "LabelBig6");
			GUI.Label(rectLbl, outText, "LabelBig5");
			return true;
		}
		return false;
	}

	/// <summary>
	/// Levels 1, 2, 3, 5, 7, 9, 11 and 13 add a named skill or ability line above the gold egg
	/// line; other levels list the egg alone.
	/// </summary>
	private string GetBonusDescription(int level) {
		string rep = "+1 Gold Egg";
		switch (level) {
		case 1:
			rep = "+Skill: Eggs Master [Reveals amount of eggs on level]\n" + rep;
			break;
		case 2:
			rep = "+Ability: Sharp Vision [Notice eggs easily when active]\n" + rep;
			break;
		case 3:
			rep = "+Ability: Fast Walker [+20% to speed when active]\n" + rep;
			break;
		case 5:
			rep = "+Ability: Jumper [+50% to jump height when active]\n" + rep;
			break;
		case 7:
			rep = "+Ability: Heavy Hitter [Hit power increased when active]\n" + rep;
			break;
		case 9:
			rep = "+Ability: Score Collector [+10% to score when active]\n" + rep;
			break;
		case 11:
			rep = "+Skill: Sprinter [+30% to speed when active]\n" + rep;
			break;
		case 13:
			rep = "+Skill: Brawler [Hit power is doubled]\n" + rep;
			break;
		}
		
		return rep;
	}
	
	/// <summary>
	/// Uses bracketed colour tags, a hex code to open and [-] to close; levels with no unlock fall
	/// back to the gold egg message.
	/// </summary>
	private string GetReceivedBonusDescription(int level) {
		string rep = string.Empty;
		switch (level) {
		case 1:
			rep += "[00FF00]Eggs Master[-] [Reveals amount of eggs on level] [FFFF00]UNLOCKED[-]!";
			break;
		case 2:
			rep += "[00FF00]Sharp Vision[-] [Notice eggs easily when active] [FFFF00]UNLOCKED[-]!";
			break;
		case 3:
			rep += "[00FF00]Fast Walker[-] [+20% to speed when active] [FFFF00]UNLOCKED[-]!";
			break;
		case 5:
			rep += "[00FF00]Jumper[-] [+50% to jump height when active] [FFFF00]UNLOCKED[-]!";
			break;
		case 7:
			rep += "[00FF00]Heavy Hitter[-] [Hit power increased when active] [FFFF00]UNLOCKED[-]!";
			break;
		case 9:
			rep += "[00FF00]Score Collector[-] [+10% to score when active] [FFFF00]UNLOCKED[-]!";
			break;
		case 11:
			rep += "[00FF00]Sprinter[-] [+30% to speed when active] [FFFF00]UNLOCKED[-]!";
			break;
		case 13:
			rep += "[00FF00]Brawler[-] [Hit power is doubled] [FFFF00]UNLOCKED[-]!";
			break;
		}
		
		if (!string.IsNullOrEmpty(rep)) {
			rep += "\nVisit [00FF00]Shop[-] to Activate your new Skill/Ability!";
		} else {
			rep = "You got one Gold Egg";
		}
		
		return rep;
	}

	/// <summary>
	/// Starts the screen; the label shown depends on isDead at the time of the call.
	/// </summary>
	public void Activate() {
		if (isDead) {
			looseLabel.SetActive(true);
		} else {
			winLabel.SetActive(true);
		}
		
		activated = true;
	}
		
	/// <summary>
	/// Until this is called the bonus labels and saving message stay up and Continue waits 13 s.
	/// </summary>
	public void ScoreSaved() {
		scoreSaved = true;
	}
	
	public void RanksUpdated() {
		ranksUpdated = true;
	}
}
