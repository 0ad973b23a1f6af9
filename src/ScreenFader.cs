/*
 * An empty component that declares no fields and handles no engine messages.
 */
using UnityEngine;

public class ScreenFader : MonoBehaviour {
}
