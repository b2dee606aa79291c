using UnityEngine;

public class StepSound : MonoBehaviour {

	public AudioClip StepClip;
	public float StepInterval = 0.5f;

	private OstrichController controller;
	private float nextStep;

	public void AttachController(OstrichController controller) {
		this.controller = controller;
	}

	// A step every StepInterval while the ostrich walks, trots or runs: moving, as its controller
	// plays those animations, and not jumping or kicking.
	void Update () {
		if (controller == null || Time.time < nextStep || controller.CurrentState > OstrichController.CharacterState.Running
		    || controller.GetComponent<CharacterController>().velocity.sqrMagnitude < 0.1f) return;
		nextStep = Time.time + StepInterval;
		audio.PlayOneShot(StepClip);
	}
}
