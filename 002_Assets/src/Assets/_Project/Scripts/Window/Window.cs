/*
 * Base class for popup windows that scale in and out with animation curves and share one static
 * stack. Show hides the current window and pushes it onto the stack before opening itself. Close
 * hides this window and reopens the most recently pushed one. Escape closes a visible window once
 * its animation has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Level.Tutorial;
using Belmera.Common.Events;
using Belmera.Utils.Singleton;
using UnityEngine;

public class Window : MonoBehaviour
{
	/// <summary>
	/// Shared by every Window, as is CurrentWindow, and destroying any window clears both.
	/// </summary>
	protected static List<Window> _windowsStack;
	public static Window CurrentWindow;
	protected Action OnShowComplete;

	[SerializeField] protected AnimationCurve curveOpen;
	[SerializeField] protected AnimationCurve curveClose;
	private float timeAnimation = 0.2f;
	[SerializeField] protected GameObject _window;
	[SerializeField] private int indexTutorOpenWindow;
	
	private bool _animationComplete = false;
	
	protected virtual void Start()
	{
		// Windows start hidden, and Update treats any non-zero scale as visible.
		_window.transform.localScale = Vector3.zero;
	}

	protected virtual void OnDestroy()
	{
		_windowsStack?.Clear();
		CurrentWindow = null;
	}

	protected void Update()
	{
		if (_window.transform.localScale != Vector3.zero && _animationComplete && Input.GetKeyUp(KeyCode.Escape))
		{
			Close();
		}
	}

	public virtual void Show()
	{
		if (CurrentWindow != null)
		{
			if (_windowsStack == null)
			{
				_windowsStack = new List<Window>();
			}

			_windowsStack.Add(CurrentWindow);

			// AnimatedHide runs synchronously up to its first yield and sets CurrentWindow to
			// null, so the assignment below must come after this call.
			StartCoroutine(CurrentWindow.AnimatedHide());
		}

		CurrentWindow = this;

		StartCoroutine(AnimatedShow());
	}

	public virtual void Close()
	{
		StartCoroutine(AnimatedHide(true));
	}

	private IEnumerator AnimatedShow()
	{
		_animationComplete = false;
		
		var time = 0.0f;

		while (time < timeAnimation)
		{
			time += Time.unscaledDeltaTime;
			
			_window.transform.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, curveOpen.Evaluate(time / timeAnimation));

			yield return null;
		}

		_animationComplete = true;
		
		OnShowComplete?.Invoke();

		// The OpenWindow tutorial event goes out only when a TutorialUI_Base exists in the scene.
		if (FindObjectOfType<TutorialUI_Base>() == null)
		{
			yield break;
		}
		
		EventManager.Instance.DispatchEvent(new TutorialEvent(TutorialEventType.OpenWindow, indexTutorOpenWindow));
	}

	private IEnumerator AnimatedHide(bool nextFromStack = false)
	{
		var time = 0.0f;

		_animationComplete = false;
		CurrentWindow = null;

		while (time < timeAnimation)
		{
			time += Time.unscaledDeltaTime;
			
			_window.transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.zero, curveClose.Evaluate(time / timeAnimation));

			yield return null;
		}

		if(!nextFromStack)
			yield break;

		if (_windowsStack == null || _windowsStack.Count <= 0)
		{
			yield break;
		}
			
		// Pops the last pushed window and shows it; that coroutine runs on this closing window's
		// component.
		CurrentWindow = _windowsStack.Last();
		_windowsStack.Remove(CurrentWindow);
			
		StartCoroutine(CurrentWindow.AnimatedShow());
	}
}
