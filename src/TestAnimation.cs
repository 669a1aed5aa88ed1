/*
 * Test harness that hides a cube and a UI object at start, then shows one and plays one of its
 * clips on a key press. A and S play the cube's first and second clips, and Z and X play the UI
 * object's.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestAnimation : MonoBehaviour {

	#region Public Variables

	public GameObject CubeTest;
	public GameObject UITest;

	public Animation CubeAnimation;
	public Animation UIAnimation;

	public List<AnimationState> CubeStates = new List<AnimationState>();
	public List<AnimationState> UIStates = new List<AnimationState>();

	#endregion
	
	#region Unity Event

	// Use this for initialization
	void Start ()
	{
		CubeTest.SetActive (false);
		CubeAnimation = CubeTest.GetComponent<Animation> ();
		// Only the cube's automatic play is switched off here.
		CubeAnimation.playAutomatically = false;

		// States are stored in the Animation's enumeration order; indices 0 and 1 below require at
		// least two clips on each object.
		CubeStates.Clear ();
		foreach (AnimationState state in CubeAnimation)
		{
			CubeStates.Add (state);
		}

		UITest.SetActive (false);
		UIAnimation = UITest.GetComponent<Animation> ();
		UIStates.Clear ();
		foreach (AnimationState state in UIAnimation)
		{
			UIStates.Add (state);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.A))
		{
			LeftRightCube();
		}

		if(Input.GetKeyDown(KeyCode.S))
		{
			UpDownCube();
		}

		if(Input.GetKeyDown(KeyCode.Z))
		{
			LeftRightUI();
		}

		if(Input.GetKeyDown(KeyCode.X))
		{
			UpDownUI();
		}
	}

	#endregion
	
	#region Private Methods

	void LeftRightCube()
	{
		CubeTest.SetActive (true);
		// Assigning clip before the parameterless Play picks which animation it runs.
		CubeAnimation.clip = CubeStates [0].clip;

		// Play the animation ones
		CubeAnimation.Play ();
	}

	void UpDownCube()
	{
		CubeTest.SetActive (true);
		CubeAnimation.clip = CubeStates [1].clip;
		
		// Play the animation ones
		CubeAnimation.Play ();
	}

	void LeftRightUI()
	{
		UITest.SetActive (true);
		UIAnimation.clip = UIStates [0].clip;
		
		// Play the animation ones
		UIAnimation.Play ();
	}

	void UpDownUI()
	{
		UITest.SetActive (true);
		UIAnimation.clip = UIStates [1].clip;
		
		// Play the animation ones
		UIAnimation.Play ();
	}

	#endregion
}
