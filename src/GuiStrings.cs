/*
 * Supplies the text the game shows in its UI. GetStringById maps a numeric id to a hint, sign,
 * collectible or relative description, and three static helpers build level-up bonus texts and a
 * random loading tip. Instance is a lazily created singleton whose constructor looks up a
 * SteamManager once. GetStringById reads the egg count, achievements and player level from that
 * SteamManager, and reads the current key bindings from PlayerPrefs and InControl's active device,
 * so the control names in a hint follow the player's rebinding. The strings carry hex RGB color
 * tags such as [00FF00], closed by [-], which the UI labels render, and the static helpers need no
 * instance.
 */
using UnityEngine;
using InControl;


public class GuiStrings {
	/// <summary>
	/// Volatile so that a thread reading instance outside the lock sees a fully constructed object
	/// written by another thread inside the double-checked lock below.
	/// </summary>
	private static volatile GuiStrings instance;
	/// <summary>
	/// Looked up only once, when the singleton is first created, so a SteamManager must already
	/// exist in the scene at the first Instance access; cases 9001 and 9119 read from it.
	/// </summary>
	private SteamManager steamManager;

	/// <summary>
	/// Private so that Instance is the only way to obtain an object.
	/// </summary>
	private GuiStrings() {
		steamManager = Object.FindObjectOfType<SteamManager>();
	}

	/// <summary>
	/// Lock object used only while creating the singleton.
	/// </summary>
	private static object syncRoot = new object ();
	public static GuiStrings Instance {
		get {
			// The first check skips the lock on every call after creation; the second check inside
			// the lock stops two threads that both saw null from each building an object.
			if (instance == null) {
				lock (syncRoot) {
					if (instance == null) {
						instance = new GuiStrings();
					}
				}
			}
			return instance;
		}
	}


	
	
	/// <summary>
	/// Returns the text for id, or string.Empty for any id without a case. Control names come from
	/// the active device's Handle for the bound control, so the same hint reads differently on
	/// keyboard and pad. Ids are grouped as 9001-9002 menu items, 9101-9123 level hints, 9199-9205
	/// screen tint choices, 1-63 nest statues and 101-111 family portraits.
	/// </summary>
	public string GetStringById(int id) {
		
		
		// A device without a Unity profile (a pad that another backend serves) counts as a joystick.
		var inputDevice = InputManager.ActiveDevice;
		// Chooses which binding set is read below and which fixed wording the binding-free hints
		// use.
		bool isJoystick = GameManagerGlobal.IsJoystick;

		string desc;

		InputControlType inputControlTypeHit;
		InputControlType inputControlTypeHide;
		InputControlType inputControlTypeRun;
		InputControlType inputControlTypeJump;
		
		// Pad bindings are stored under keys ending in "ICJ" and keyboard bindings under keys
		// ending in "IC", each as the int value of an InputControlType; a key that was never saved
		// yields the default given here. The Hide and Jump defaults differ between the two sets,
		// while the Hit and Run defaults are the same.
		if(isJoystick) {
			inputControlTypeHit = (InputControlType)PlayerPrefs.GetInt("HitICJ", (int)InputControlType.RightBumper);
			inputControlTypeHide = (InputControlType)PlayerPrefs.GetInt("HideICJ", (int)InputControlType.Action3);
			inputControlTypeRun = (InputControlType)PlayerPrefs.GetInt("RunICJ", (int)InputControlType.LeftBumper);
			inputControlTypeJump = (InputControlType)PlayerPrefs.GetInt("JumpICJ", (int)InputControlType.Action1);
		} else {
			inputControlTypeHit = (InputControlType)PlayerPrefs.GetInt("HitIC", (int)InputControlType.RightBumper);
			inputControlTypeHide = (InputControlType)PlayerPrefs.GetInt("HideIC", (int)InputControlType.LeftTrigger);
			inputControlTypeRun = (InputControlType)PlayerPrefs.GetInt("RunIC", (int)InputControlType.LeftBumper);
			inputControlTypeJump = (InputControlType)PlayerPrefs.GetInt("JumpIC", (int)InputControlType.Button16);
		}
		
		
		// The Hit and Hide names are looked up for every id because several cases use them; the
		// Run and Jump names are looked up only inside the one case that needs each.
		string buttonHit = inputDevice.GetControl(inputControlTypeHit).Handle;
		string buttonHide = inputDevice.GetControl(inputControlTypeHide).Handle;
		
		switch(id) {
				//gui
			case 9001:
				// Builds the egg pile text from three achievements. Without EGGS_CONVERTER only
				// the "Not Installed" note is added; with it, EGGS_CONVERTER_SPEED picks the 12 or
				// 24 hour gold egg line and EGGS_CONVERTER_SUPER independently picks the 1 or 2
				// eggs per hour line. With 37 eggs, the converter and the super addon but no speed
				// addon, the result is the title, "37 eggs collected. Egg Converter: Installed.",
				// then the 24 hour line and the 1 egg per hour line.
				desc = "[00FF00]Pile of Eggs[-]\n" + steamManager.Eggs + " eggs collected.";
				if(steamManager.IsAchieved(SteamManager.Achievement.EGGS_CONVERTER)) {
					desc += " Egg Converter: [00FF00]Installed[-].";
					if(steamManager.IsAchieved(SteamManager.Achievement.EGGS_CONVERTER_SPEED)) {
						desc +="\nPerformance: 1 Gold Eggs/12 Hours [Addon: [00FF00]Installed[-]]";
					} else {
						desc +="\nPerformance: 1 Gold Egg/24 Hours [Addon Slot: [FF0000]Empty[-]]";
					}
					if(steamManager.IsAchieved(SteamManager.Achievement.EGGS_CONVERTER_SUPER)) {
						desc +="\nEgg Consumption: 1 Egg/Hour [Addon: [00FF00]Installed[-]]";
					} else {
						desc +="\nEgg Consumption: 2 Egg/Hour [Addon Slot: [FF0000]Empty[-]]";
					}
				} else {
					desc += " Egg Converter: [FF0000]Not Installed.[-]";
				}
				break;
			case 9002:
				desc = "Proceed if you want to leave this magical Island.";
				break;	

				//hints for levels
			case 9101:
				// The move and look hint names fixed inputs for each device type rather than
				// reading any binding.
				if(isJoystick) {
					desc = "Use [00FF00]Left Stick[-] to move [00FF00]Right Stick[-] to look around.";
				} else {
					desc = "Use [00FF00]Arrow Keys or WASD[-] to move [00FF00]Mouse[-] to look around.";
				}
				break;
			case 9102:
				string buttonRun = inputDevice.GetControl(inputControlTypeRun).Handle;
				desc = "Press [00FF00]" + buttonRun + "[-] to run. Yes, you can catch the butterfly!\nBy the way, have you seen a [00FF00]Seashell[-] on the right?";
				break;
			case 9103:
				if(isJoystick) {
					// Menu is not read from PlayerPrefs, so on a pad the device's own Menu control
					// supplies the name, and the keyboard branch names Esc directly.
					desc = "Use [00FF00]D-Pad Y[-] to Zoom Camera.\nPress [00FF00]" + inputDevice.GetControl(InputControlType.Menu).Handle + "[-] to open Menu.";
				} else {
					desc = "Use [00FF00]Mouse Wheel[-] to Zoom Camera.\nPress [00FF00]Esc[-] to open Menu.";
				}
				break;
			case 9104:
				desc = "Press [00FF00]" + buttonHit + "[-] to kick trees.";
				break;
			case 9105:
				string buttonJump = inputDevice.GetControl(inputControlTypeJump).Handle;
				desc = "Press [00FF00]" + buttonJump + "[-] to jump.";
				break;
			case 9106:
				desc = "Try to kick everything: trees, chests, this sign...\nSome may need several kicks or special ability.\nPress [00FF00]" + buttonHit + "[-] to kick objects.";
				break;
			case 9107:
				if(isJoystick) {
					desc = "Press [00FF00]D-Pad X[-] to switch skills when unlocked.";
				} else {
					desc = "Press [00FF00][1, 2, 3, 4 or 5][-] to switch skills when unlocked.";
				}
				break;
			case 9108:
				desc = "See the strange spot on the sand ahead?\nPress [00FF00]" + buttonHide + "[-] to check what is hiding there.\nLook around to find more spots.";
				break;
			case 9109:
				desc = "Be careful when stepping into Portal.\nWarning! Do not use in case of smoke or fire.";
				break;
			case 9110:
				desc = "So, you are here. Looking for smart advice perhaps?\nTry to kick all the palm trees. And if you see\n[FF0000]Bonus Lost[-] message - you did something wrong.";
				break;
			case 9111:
				desc = "The indicator on the left part of screen\nshows how many points you can collect\non the current island.";
				break;
			case 9112:
				desc = "At the end of each island you will receive\nexperience points. Collect enough points, level up\nand obtain new abilities and skills.";
				break;
			case 9113:
				desc = "Welcome to paradise!";
				break;
			case 9114:
				desc = "Some bonuses are hidden.\nTry to do something irrational or in different order\nto increase your score.";
				break;
			case 9115:
				desc = "Collect as many eggs as you can and escape\nto the next island. All the eggs and collectibles\nyou discover can be found in the Nest.";
				break;
			case 9116:
				desc = "Some bonuses may disappear over time.\nFor example, the fish ahead may slide\ninto water while you are reading this.";
				break;
			case 9117:
				desc = "Kick the wardrobe to change your appearance.\nPress [" + buttonHit + "]";
				break;
			case 9118:
				desc = "Key to the Treasure Island is hidden here.\nOne who finds it - finds the new land.";
				break;
			case 9119:
				// Level 5 is the level at which GetReceivedBonusDescription and
				// GetBonusDescription list Jumper, so this hint points to the skill only once the
				// player can have it. The key "3" in the text is fixed wording and is not read
				// from the bindings.
				if(steamManager.PlayerLevel >= 5){
					desc = "Isn't it time to use [00FF00]Jumper[-] skill?\nPress [00FF00]3[-] to activate.";
				} else {
					desc = "It's pity you still have no [00FF00]Jumper[-] skill.\nMaybe you should return to this location later?\nIt will be much easier!";
				}
				
				break;
			case 9120:
				desc = "[00FF00]Mystery Pack[-]. Kick it hard to get your prize!";
				break;
			case 9121:
				desc = "Don't forget to check what's buried under the sand\nPress [00FF00]" + buttonHide + "[-] to search the spot ahead.";
				break;
			case 9122:
				desc = "Hmm...\nSomething is missing here...";
				break;
			case 9123:
				desc = "Welcome to the City of Lost Chickens!\nIf you found a chicken, please kick it in this direction.";
				break;
				
				
				
				//screen tint hints	
				
			case 9199:
				// The screen tint entries are fixed text; the requirement shown is wording only
				// and is not checked here.
				desc = "Ostrich Vision: [00FF00]Normal[-]\nRequirements: [FFFFFF]None[-]\nEnter to reset Ostrich Vision.";
				break;
			case 9200:
				desc = "Ostrich Vision: [00FF00]Hot Sun[-]\nRequirements: [FFFFFF]Game Done 50%[-]\nEnter to change Ostrich Vision.";
				break;
			case 9201:
				desc = "Ostrich Vision: [00FF00]Green World[-]\nRequirements: [FFFFFF]Silent Krill unlocked in Game+[-]\nEnter to change Ostrich Vision.";
				break;
			case 9202:
				desc = "Ostrich Vision: [00FF00]Negative[-]\nRequirements: [FFFFFF]Foto challenge completed[-]\nEnter to change Ostrich Vision.";
				break;
			case 9203:
				desc = "Ostrich Vision: [00FF00]Dream[-]\nRequirements: [FFFFFF]Escaped[-]\nEnter to change Ostrich Vision.";
				break;
			case 9204:
				desc = "Ostrich Vision: [00FF00]50 Shades of Gray[-]\nRequirements: [FFFFFF]Any island completed 100%[-]\nEnter to change Ostrich Vision.";
				break;
			case 9205:
				desc = "Ostrich Vision: [00FF00]Touch of Cartoon[-]\nRequirements: [FFFFFF]All statuettes collected[-]\nEnter to change Ostrich Vision.";
				break;





			//statues	
			case 1:
				// The statue and portrait entries below are fixed text with no input or progress
				// lookups, and their ids are not contiguous.
				desc = "This picture was found on the beach\nafter a heavy storm.\n(You feel uncomfortable when looking at it)";
				break;
			
			case 10:
				desc = "Ostrich found this old chest on the first island\nof his journey. Something inside him said\nhe should move it to the nest.";
				break;
			case 11:
				desc = "Stuffed fish, caught by Ostrich the Junior.\nIt earned him the first place in the fishing\ntournament on the second island.";
				break;
			
			case 13:
				desc = "The original Idol, that was destroyed\nby his greatness Ostrich the Barbarian.\nLovingly restored from the wreckage by his fans.";
				break;
			
			case 14:
				desc = "These trees were planted here in the memory of\nOstrich the Smart, whose great intelligence helped\nto solve the puzzle on the first island in no time.";
				break;
			
			
			case 15:
				desc = "The exact replica of the bridge that was lowered\nby Ostrich the Smart using only his mind power.";
				break;
			
			case 18:
				desc = "This pedestal is set to celebrate\nthe License to Egg received by Ostrich the Fast,\ngranting him a full freedom in a hunt for eggs.";
				break;
			case 19:
				desc = "The composition \"Triple Egg Chain\".\nReceived from the patron of art, who wished\nto remain anonymous.";
				break;
			
			case 50:
				desc = "Moulage depicting the eggs collected by\nOstrich the Marvelous on some island.";
				break;
			case 52:
				desc = "This map reveals the location of\nTiny treasure island.\nQuite likely drawn by Captain Flint!";
				break;
			case 53:
				desc = "Very rare and unique egg, found by Ostrich\nthe Sharp-sighted. We will put it on a pedestal\nwhen we will find a sponsor for this.";
				break;
			case 54:
				desc = "Beware the dirt!\nNobody knows where it comes from.\nPerhaps mystically appears, as everywhere else.";
				break;
			case 55:
				desc = "The Only Egg of Giant Ostrich\n(At least the legend says so)\nIt seems like pirates found it first.";
				break;
			case 56:
				desc = "Don't feed the Mud Fish!\nIt is mad enough to bite you in the leg.";
				break;
			case 57:
				desc = "Traces of small ecological disaster,\narranged by one medium sized ostrich.";
				break;
			
			case 60:
				desc = "Thank you for finishing the game!";
				break;
			case 61:
				desc = "This monument was erected in honor\nof the great Giant Ostrich.\nwho came from the sky if the legend is not lying.";
				break;
			case 62:
				desc = "So, you know how to play football..\nFeel free to play now!";
				break;
			
			case 63:
				desc = "Map of the Labyrinth.\nIt is pity you have no idea how to read maps.\nBut at least you know where it is.";
				break;
			
			
			
				
				//ostrich family
			case 101:
				desc = "[00FF00]Osrik the Fast[-], uncle of Ostrich.\nUsual ostrich runs faster than a horse,\nOsrik ran even faster.";
				break;
			case 102:
				desc = "[00FF00]Dedrik the Famous[-], grandfather of Ostrich.\nGrandpa was so powerful that his single kick\nat a predator, such as a lion, was fatal.";
				break;
			case 103:
				desc = "[00FF00]Dagna the Beautiful[-], niece of Ostrich.\nShe had the largest eye of any land animal,\nbigger than her brain unfortunately.";
				break;
			case 104:
				desc = "[00FF00]Egbert the Hidden[-], lost brother of Ostrich.\nLast noticed mastering the art of invisibility,\nnobody seen him since that.";
				break;
			case 105:
				desc = "[00FF00]Agmund the Peacock[-], youngest cousin of Ostrich.\nEverybody thought that he was a peacock.\n\"Look at the tail\" they said.";
				break;
			case 106:
				desc = "[00FF00]Morgen the Brave[-], one-winged father of Ostrich.\nLost his wing trying to convince pirates that\nhe is not a hen that lays golden eggs.";
				break;
			case 107:
				desc = "[00FF00]Manfred the Dumb[-], wacky nephew of Ostrich.\n The whole family were terrorized by his\nmultiple personality disorder.";
				break;
			case 108:
				desc = "[00FF00]Alarice the Graceful[-], artistic aunt of Ostrich.\nShe was talented enough to run away\nfrom the family and join a traveling circus.";
				break;
			case 109:
				desc = "[00FF00]Bathilda 'Bunny Tail' Little[-], youngest sister\nof Ostrich. Not famous yet. Not a little.";
				break;
			case 110:
				desc = "[00FF00]Alda[-], mother of Ostrich.\nAlways tender, always gracious,\nalways takes care for eggs.";
				break;
			case 111:
				desc = "This doll was made by Chrystophe,\nCaptain Flint's cabin boy, to demonstrate\nthat even pirates have feelings.\nUnfortunately he lost it quite soon.";
				break;
			
			default:
				// Unknown ids, including gaps inside the ranges above such as 12 or 9124, give an
				// empty string rather than an error.
				desc = string.Empty;
				break;
			
		}
		return desc;
	}
	
	

	/// <summary>
	/// Returns the message shown when the player reaches level. Levels 1, 2, 3, 5, 7, 9, 11 and 13
	/// each unlock one skill or ability and get its line plus a shop reminder and a gold egg line.
	/// Any other level, including zero or a negative value, gets only "You got 1 Gold Egg!".
	/// </summary>
	public static string GetReceivedBonusDescription(int level) {
		string description = string.Empty;
		switch(level) {
		case 1: description += "[00FF00]Eggs Master[-] [Reveals amount of eggs on level] [FFFF00]UNLOCKED[-]!"; break;
		case 2: description += "[00FF00]Sharp Vision[-] [Notice eggs easily when active] [FFFF00]UNLOCKED[-]!"; break;
		case 3: description += "[00FF00]Fast Walker[-] [+20% to speed when active] [FFFF00]UNLOCKED[-]!"; break;
		case 5: description += "[00FF00]Jumper[-] [+50% to jump height when active] [FFFF00]UNLOCKED[-]!"; break;
		case 7: description += "[00FF00]Heavy Hitter[-] [Hit power increased when active] [FFFF00]UNLOCKED[-]!"; break;
		case 9: description += "[00FF00]Score Collector[-] [+10% to score when active] [FFFF00]UNLOCKED[-]!"; break;
		case 11: description += "[00FF00]Sprinter[-] [+30% to speed when active] [FFFF00]UNLOCKED[-]!"; break;
		case 13: description += "[00FF00]Brawler[-] [Hit power is doubled] [FFFF00]UNLOCKED[-]!"; break;
		}

		// This emptiness check tells an unlocking level from a plain one, because only the switch
		// cases write to description. For example, level 5 gives the Jumper line followed by the
		// two extra lines, while level 4 falls through to the gold egg text.
		if (string.IsNullOrEmpty(description) == false) {
			description += "\nVisit [00FF00]Shop[-] to Activate your new Skill/Ability!";
			description += "\n[00FF00]Additional bonus:[-] +1 Gold Egg";
		} else {
			description = "You got 1 Gold Egg!";
		}
		
		return description;
	}
	
		
	/// <summary>
	/// Returns a preview of what a level grants, for the same levels as
	/// GetReceivedBonusDescription. Every level yields "+1 Gold Egg", and for an unlocking level
	/// the skill line is put in front of it; level 3, for example, gives the Fast Walker line, a
	/// newline, then "+1 Gold Egg".
	/// </summary>
	public static string GetBonusDescription(int level) {
		string description = "+1 Gold Egg";
		
		switch(level) {
		case 1: description = "+Skill: Eggs Master [Reveals amount of eggs on level]\n" + description; break;
		case 2: description = "+Ability: Sharp Vision [Notice eggs easily when active]\n" + description; break;
		case 3: description = "+Ability: Fast Walker [+20% to speed when active]\n" + description; break;
		case 5: description = "+Ability: Jumper [+50% to jump height when active]\n" + description; break;
		case 7: description = "+Ability: Heavy Hitter [Hit power increased when active]\n" + description; break;
		case 9: description = "+Ability: Score Collector [+10% to score when active]\n" + description; break;
		case 11: description = "+Skill: Sprinter [+10% to Normal Speed always]\n" + description; break;
		case 13: description = "+Skill: Brawler [Hit power is doubled]\n" + description; break;
		}
		return description;
	}
	
	/// <summary>
	/// Picks one of 28 fixed tips, quotes and facts at random on each call.
	/// </summary>
	public static string GetRandomHint() {
		string description = string.Empty;
		// Unity's integer Random.Range excludes its upper bound, so index runs from 0 to 27 and
		// every value has a case. Adding a hint means raising 28 so that the new case can be
		// reached; the empty starting value would be returned only if the bound exceeded the
		// number of cases.
		int index = Random.Range(0, 28);
		switch(index) {
		case 0: description += "[Tip] Water rises too fast? Look for [00FF00]Water Control Device[-] in the shop!"; break;
		case 1: description += "[Tip] To catch [00FF00]a butterfly[-] try to approach it as slowly as possible."; break;
		case 2: description += "[Tip] You will get one [FFFF00]Gold Egg[-] for every Achievement you unlock."; break;
		case 3: description += "[Warning] Don't put your head into the sand at home! It may lead to head damage."; break;
		case 4: description += "[Tip] Visit [FF0000]Hot Stuff[-] often, you may find useful items there."; break;
		case 5: description += "\"I have a very ostrich mentality\" (c) Lupita Nyong'o"; break;
		case 6: description += "[Tip] Not enough [FFFF00]Gold Eggs[-]? Look for [00FF00]Egg Converter[-]!"; break;
		case 7: description += "\"Who knows what the ostrich sees in the sand.\" (c) Samuel Beckett"; break;
		case 8: description += "\"Man will ultimately become an ostrich.\" (c) Thomas Malthus"; break;
		case 9: description += "\"We are ostriches and the whole world is sand.\" (c) Jim Butcher"; break;
		case 10: description += "[Tip] You will get bonus points for finding all under-the-sand stuff."; break;
		case 11: description += "[Tip] You may kick your friend in multiplayer and steal some points."; break;
		case 12: description += "[Tip] Visit [00FF00]Nest[-] to change your Ostrich appearance."; break;
		case 13: description += "[Tip] All the stuff you found magically appears in the [00FF00]Nest[-]."; break;
		case 14: description += "\"She doesn't care whether we own an ostrich or not.\" (c) Philip K. Dick"; break;
		case 15: description += "\"Why be an ostrich?\" (c) Margaret Mitchell"; break;
		case 16: description += "\"His imagination resembled the wings of an ostrich.\nIt enabled him to run...\" (c) Baron Macaulay"; break;
		//facts about ostrich
		case 17: description += "[Fact] Ostriches are the largest and heaviest birds in the world!"; break;
		case 18: description += "[Fact] Ostrich brains are as big as a walnut and smaller than their eyes."; break;
		case 19: description += "[Fact] Ostriches can live up to the age of 70 years."; break;
		case 20: description += "[Fact] The ostrich male roars like a lion!"; break;
		case 21: description += "[Fact] Since ostriches do not have teeth, they eat stones to grind their food."; break;
		case 22: description += "[Fact] Ostriches can see as far as 2.2 miles (3.5 km)."; break;
		case 23: description += "[Fact] The ostrich kick is strong enough to kill a lion."; break;
		case 24: description += "[Tip] Feed fruits and bugs to your pet companion. It will grow up and lay an egg!"; break;
		case 25: description += "[Tip] To dismiss a pet companion kick it 5 times in a row."; break;
		case 26: description += "[Tip] Don't miss a golden chick if you want a pet companion."; break;
		case 27: description += "[Tip] Your pet can laid a golden egg only once.\nMiss it and the only choice will be to dismiss your pet."; break;
		}
		return description;
	}
	
}
