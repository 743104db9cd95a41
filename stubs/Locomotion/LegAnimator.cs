// Stand-in for the locomotion system's LegAnimator component (outside code): the type alone.
using UnityEngine;

public class LegAnimator : MonoBehaviour
{
}
