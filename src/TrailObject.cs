/*
 * Flies a trail effect from an item toward the soul face UI along a Catmull-Rom spline.
 * InitTrailObj builds five control points, samples Speed positions from the spline and sets the
 * start flag. Update then steps the trail through those samples, one per frame, plays a sound at
 * the end and hides it. SplineBuilder does the curve math.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class TrailObject : MonoBehaviour {

	//SecondSoulInfo 관련
	public GameObject Trail;
	public GameObject SideEffect;

	public int Speed = 6;
	public float OffsetX;
	public float OffsetY;

	private Vector3 m_vecDest;
	private List<Vector3> m_vecPoints = new List<Vector3>();
	private List<Vector3> m_vecPaths = new List<Vector3>();

	[HideInInspector]
	public GameObject EquipItemInfo;
	[HideInInspector]
	public GameObject InvenItemInfo;

	private int m_nPointIndex = 0;
	private int m_nAceel = 2;
	private float m_fAccel = 0;
	private bool m_bStart = false;

	//아이템 상자 획득시 사용 object
	public void InitTrailObj(int nIndex)
	{
		Trail.SetActive(true);
		m_vecPoints.Clear();
		m_vecPaths.Clear();
		m_vecDest = SoulInfoControl.GetInstance().Info.SoulFace.transform.localPosition;
		// On a wide screen the trail starts at this object and the two leading points are zero;
		// otherwise it starts at (40, 8) with the destination shifted 40 right.
		if(GAME.GetInstance().IsWideScreen)
		{
			Trail.transform.localPosition = this.gameObject.transform.localPosition;
			m_vecPoints.Insert(0, Vector3.zero);
			m_vecPoints.Insert(1, Vector3.zero);
		}
		else if(!GAME.GetInstance().IsWideScreen)
		{
			Trail.transform.localPosition = new Vector3(40f,8f);
			m_vecDest += new Vector3(40f, 0f);
			m_vecPoints.Insert(0, Trail.transform.localPosition);
			m_vecPoints.Insert(1, Trail.transform.localPosition);
		}


		float f = UnityEngine.Random.Range(this.gameObject.transform.localPosition.x - OffsetX, this.gameObject.transform.localPosition.x + OffsetX);
		float f2 = UnityEngine.Random.Range(this.gameObject.transform.localPosition.y - OffsetY, this.gameObject.transform.localPosition.y + OffsetY);
		// The middle point is a random spot within OffsetX and OffsetY of this object, which
		// varies the arc.
		m_vecPoints.Insert(2, new Vector3(f, f2));

		f = m_vecDest.x - this.gameObject.transform.parent.transform.localPosition.x - this.gameObject.transform.localPosition.x;
		f2 = m_vecDest.y - this.gameObject.transform.parent.transform.localPosition.y;
		// The destination is taken relative to the parent and this object on x, and the parent on
		// y; points 3 and 4 match so the curve settles on it.
		m_vecPoints.Insert(3, new Vector3(f, f2));

		f = m_vecDest.x - this.gameObject.transform.parent.transform.localPosition.x - this.gameObject.transform.localPosition.x;
		f2 = m_vecDest.y - this.gameObject.transform.parent.transform.localPosition.y;
		m_vecPoints.Insert(4, new Vector3(f, f2));

		Vector3[] array = new Vector3[0];
		array = this.GetControlPoints().ToArray();

		SplineBuilder sp = new SplineBuilder(array);

		for (int i = 0; i < Speed; ++i)
		{
			// t runs from 0 to (Speed-1)/Speed; with Speed 6 that gives six samples, starting
			// exactly at point 1.
			m_vecPaths.Add(sp.Interp((float)(i) / Speed));
		}

		m_bStart = true;
	}

	private List<Vector3> GetControlPoints()
	{
		List<Vector3> vec = new List<Vector3>();
		for (int i = 0;i < m_vecPoints.Count; ++i)
		{
			vec.Add(new Vector3(m_vecPoints[i].x, m_vecPoints[i].y, m_vecPoints[i].z));
		}
	
		return vec;
	}

	void Update ()
	{
		if (m_bStart)
		{
			// The sample index is the frame count plus 0.1 per frame; with Speed 6 it visits 0 to
			// 5 and stops after the sixth frame, when the sum 6.6 passes 6.
			Trail.transform.localPosition = m_vecPaths[(int)(m_nPointIndex + m_fAccel)];
			m_nPointIndex++;
			m_nAceel++;
			m_fAccel += 0.1f;

			if (m_nPointIndex + m_fAccel >= Speed)
			{
				m_bStart = false;
				m_nPointIndex = 0;
				m_fAccel = 0f;
				SoundManager.GetInstance().UISoundPlay("UI_SND_ITEM_EXPUP_2", this.gameObject.transform);

				Trail.transform.localPosition = Vector3.zero;
				Trail.SetActive(false);
			}
		}
	}
	
	[Obfuscation(Exclude = true)]
	private IEnumerator DelayAlpha(float fTime)
	{
		// Waits fTime seconds, then plays this object's TweenAlpha forward.
		yield return new WaitForSeconds(fTime);

		this.gameObject.GetComponent<TweenAlpha>().PlayForward();

	}

	[Obfuscation(Exclude = true)]
	private IEnumerator DelayOpenResult(float fTime)
	{
		yield return new WaitForSeconds(fTime);


	}
}

public class SplineBuilder
{
	public Vector3[] pts;

	public SplineBuilder(params Vector3[] pts)
	{
		this.pts = new Vector3[pts.Length];
		Array.Copy(pts, this.pts, pts.Length);
	}

	/// <summary>
	/// Uniform Catmull-Rom: t in 0..1 spans pts.Length-3 sections, clamped to the last, and the
	/// curve runs from pts[1] to pts[Length-2]; e.g. with 5 points t = 1 gives section 1 and u = 1,
	/// returning pts[3]. Needs at least 4 points.
	/// </summary>
	public Vector3 Interp(float t)
	{
		int numSections = pts.Length - 3;
		int currPt = Mathf.Min(Mathf.FloorToInt(t * numSections), numSections - 1);
		float u = t * numSections - currPt;

		Vector3 a = pts[currPt];
		Vector3 b = pts[currPt + 1];
		Vector3 c = pts[currPt + 2];
		Vector3 d = pts[currPt + 3];

		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u)
					   + (2f * a - 5f * b + 4f * c - d) * (u * u)
					   + (-a + c) * u
					   + 2f * b);
	}
}
