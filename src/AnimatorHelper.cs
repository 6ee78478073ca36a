/*
 * Freezes the attached Animator on the first frame of the named state each time the component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent(typeof(Animator))]
public class AnimatorHelper : MonoBehaviour
{
	private Animator m_Animator;

	public string m_StateName = "Idle";
	
	private void Awake()
	{
		Debug.Log("AnimatorHelper.Awake");
		m_Animator = gameObject.GetComponent<Animator>();
	}
	
	private void OnEnable()
	{
		m_Animator.Play(m_StateName, 0, 0);
		m_Animator.speed = 0;
		
		// Evaluates the animator immediately so the frozen pose shows now, even though speed is
		// zero.
		m_Animator.Update(0);
	}

	private void OnDisable()
	{
	}
}
