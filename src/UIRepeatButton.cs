/*
 * While held, repeatedly sends OnClick and turns objectToRotate about its Y axis, positive for
 * left and negative for right, at most once per repeatInterval of real time.
 */
using UnityEngine;

public class UIRepeatButton : MonoBehaviour {

	public float repeatInterval = 0.01f;
	public float rotateSpeed = 60.0f;

	public GameObject objectToRotate;
	public bool	left;
	public bool	right;

	private float mNextUpdate;
	private bool mIsPressed;
	
	/// <summary>
	/// Set on press and cleared on release, starting or stopping the repeat.
	/// </summary>
	void OnPress (bool val) { mIsPressed = val; }
	
	void Update ()
	{
		if ( left )
		{
			if (mIsPressed && mNextUpdate < Time.realtimeSinceStartup)
			{
				mNextUpdate = Time.realtimeSinceStartup + repeatInterval;
				SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

				objectToRotate.transform.Rotate( 0.0f, rotateSpeed*Time.deltaTime, 0.0f );
			}
		}

		if ( right )
		{
			// With both flags set, the left branch has already moved mNextUpdate ahead, so only
			// the left turn fires that frame.
			if (mIsPressed && mNextUpdate < Time.realtimeSinceStartup)
			{
				mNextUpdate = Time.realtimeSinceStartup + repeatInterval;
				SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

				objectToRotate.transform.Rotate( 0.0f, -rotateSpeed*Time.deltaTime, 0.0f );
			}
		}
	}
}
