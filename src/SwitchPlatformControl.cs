/*
 * A component class with no members of its own.
 */
using UnityEngine;
using Rewired;


public class SwitchPlatformControl : MonoBehaviour
{
}
