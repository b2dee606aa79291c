using UnityEngine;

public class StepSound : MonoBehaviour {

	public AudioClip StepClip;
	public float StepInterval = 0.5f;

	private OstrichController controller;
	private float nextStep;

	public void AttachController(OstrichController controller) {
		this.controller = controller;
	}

	void Update () {
		if (controller == null || StepClip == null || audio == null) return;

		OstrichController.CharacterState state = controller.CurrentState;
		float interval = StepInterval;
		if (state == OstrichController.CharacterState.Trotting) interval *= 0.75f;
		else if (state == OstrichController.CharacterState.Running) interval *= 0.5f;
		else if (state != OstrichController.CharacterState.Walking) return;

		if (Time.time < nextStep) return;
		nextStep = Time.time + interval;
		audio.PlayOneShot(StepClip);
	}
}
