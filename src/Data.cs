/*
 * Data is a Unity component singleton that requires a DataLoad on its GameObject. GetInstance
 * obtains it through UnityObjectSingleton on first use and caches it, and Awake stores the
 * DataLoad for the table loaders. StartLoad runs the table load as a coroutine once, while
 * StartLoadSync runs the same enumerator to completion in one call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

[RequireComponent(typeof(DataLoad))]
public partial class Data : MonoBehaviour
{
	// ================================================================================================================
	// initializer
	static Data _instance;
	static DataLoad _loader;

	public static Data GetInstance()
	{
		return _instance ?? (_instance = CALRERO_Util.UnityObjectSingleton<Data>(@"appBundle/Game/DATA"));
	}

	public static bool IsInstantiated
	{
		get { return _instance != null; }
	}

	void Awake()
	{
		_loader = GetComponent<DataLoad>();
	}

	// ================================================================================================================
	// data loader
	public void SetLoadingDelay(float delay)
	{
		m_yielder	= delay == 0f ? null : new WaitForSeconds(delay);
	}

	public bool StartLoad()
	{
		if (m_loadCompleted) return true;
		if (m_corLoader == null)
			StartCoroutine(m_corLoader = CoLoadData());
		return false;
	}

	public void StartLoadSync()
	{
		if (m_loadCompleted) return;

		IEnumerator it = CoLoadData();
		while (it.MoveNext());
	}
}
