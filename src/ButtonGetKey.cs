/*
 * An empty MonoBehaviour; attaching it adds no behaviour to its object.
 */
#region

using UnityEngine;
using InControl;

#endregion

public class ButtonGetKey : MonoBehaviour {
}
