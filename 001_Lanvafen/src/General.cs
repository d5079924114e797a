/*
 * A scene singleton for deferring work by frames: the Startd overloads start coroutines that wait
 * one or more frames, then run the given action or the shared callback.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using WELDAREX;

public class General : MonoBehaviour
{

	private static General instance;
	/// <summary>
	/// 实例化管理类
	/// </summary>
	public static General Instance
	{
		get
		{
			// The instance is found lazily on the GameObject named Main, and the component is
			// added if it is missing, so that object must exist on first access.
			if (instance == null)
			{
				GameObject go = GameObject.Find("Main");
				instance = go.GetComponent<General>();
				if (instance == null) instance = go.AddComponent<General>();
			}
			return instance;
		}
	}

	public GlobleCallBack callback;
  
	public virtual void Awake()
	{
        
	}

	public void Startd()
	{
		StartCoroutine(StartCon());
	}

	public void Startd(Action act)
	{
		StartCoroutine(StartCon(act));
	}

	internal void Startd(Action act, int times)
	{
		StartCoroutine(StartCon(act, times));
	}


	IEnumerator StartCon()
	{
		yield return null;
		// The callback is invoked with no null check, so it must be assigned before Startd() is
		// called.
		callback();
	}

	IEnumerator StartCon(Action act)
	{
		yield return null;
		act();
	}

	IEnumerator StartCon(Action act, int times)
	{
		int i = 0;
		// With times 3 the action runs after the third frame; with zero or less it runs
		// immediately inside StartCoroutine.
		while (i < times)
		{
			i++;
			yield return null;
		}
		act();
	}

	IEnumerator StartCon(Action act, bool condi)
	{
		int i = 0;
		while (condi)
		{
			i++;
			yield return null;
		}
		act();
	}

}
