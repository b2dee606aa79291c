// Stand-in for iTween's visual editor add-on: the iTweenEvent component (holds its start delay only).
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
	public float delay;
}
