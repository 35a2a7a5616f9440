using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//NPC의 방향을 감시해서 적의 방향을 표시해 주는 방향 매니저
public class NPCDirectionMgr : MonoBehaviour {
	
	private static NPCDirectionMgr _direction = null;
	
	/// <summary>
	/// Loads the DirectionMgr prefab on first use; later calls return the cached component.
	/// </summary>
	public static NPCDirectionMgr GetInstance()
	{
		if (_direction == null)
		{
			GameObject _directionMgr = (GameObject)ResManager.Instance.Load("Game/DirectionMgr");
			_direction = _directionMgr.GetComponentInChildren<NPCDirectionMgr>();
			return _direction;
		}
		return _direction;
	}
	
	//관찰할 NPC 리스트 추가 함수.
	//화살표 추가
	//현재 계획상 한 레벨이 끝날때 까지 화살표를 유지할 계획
	//수호자 소환될 때, 초록색 화살표와 빨간색 화살표로 구분하기 위해 파라미터 하나 추가함 (bNeedGreen)
	public void AddNPC(Pawn npc, bool bNeedGreen = false)
	{
		RespawnNPC.Add(npc);
		GameObject arrow = (GameObject)ResManager.Instance.Load("UI/UI_Direction");
		
		
		if(bNeedGreen) 
			arrow.GetComponentInChildren<UISprite>().spriteName = "arrow_green";
					    
		else
			arrow.GetComponentInChildren<UISprite>().spriteName	= "arrow";
		
		
		arrow.SetActive(false);
		Arrow.Add(arrow);
	}
	
	//보스 튜토리얼 화살표 달기
	public void SetBossArrow()
	{
		this.BossArrow = (GameObject)ResManager.Instance.Load( "UI/UI_DirectionTutorial" );
	}

	public void DestroyBossArrow()
	{
		StartCoroutine( DestroyAfterFrame( this.BossArrow ) );
	}
	
	IEnumerator DestroyAfterFrame(GameObject go)
	{
		yield return new WaitForEndOfFrame();
		
		GameObject.Destroy( go );
	}
	
	/// <summary>
	/// Deactivation is deferred to the end of the frame; the null check covers objects destroyed in
	/// the meantime.
	/// </summary>
	IEnumerator ActiveFalseAfterFrame(GameObject go)
	{		
		yield return new WaitForEndOfFrame();
		
		if( go )
			go.SetActive( false );
	}

	//NPC 퇴장시, NPC 리스트, 화살표 리스트 제거
	public void RemoveNPC(Pawn npc) 
	{
		if(OnAllKill == true)
			return;
		int Index = RespawnNPC.IndexOf(npc);
		
		//화살표도 제거해 줌
		StartCoroutine( DestroyAfterFrame(Arrow[Index]) );
		Arrow.RemoveAt(Index);
		

		//NPC 리스트에서 제거
		RespawnNPC.Remove(npc);
	}
	
	//보스 Trigger의 화살표 표시
	public void CheckBossDirection()
	{
		if(bUseDirectionMgr == true)
		{
			return;
		}
		if (Camera.main && Camera.main.enabled)
		{
			if ( GAME.GetInstance().Player == null || GAME.GetInstance().Player.PlayerUi == null || GAME.GetInstance().Player.PlayerUi.UIControl == null  )
			{
				return;	
			}
			else
			{
				if ( !GAME.GetInstance().Player.PlayerUi.UIControl.Button )
				{
					//로딩중 에러로 인해 추가 조치
					return;					
				}
			}
		
			Vector3 ScreenPos;
			Vector3 CenterPos = new Vector3(Screen.width, Screen.height, 0)/2;
			ScreenPos = Camera.main.WorldToScreenPoint(BossTrigger.transform.position);
			
			// Points behind the camera project mirrored, so they are flipped to keep the arrow on
			// the correct side.
			if (ScreenPos.z< 0) ScreenPos *= -1;
			
			ScreenPos -= CenterPos;
			
			// The angle is measured from straight up, e.g. a target to the right gives -90
			// degrees, and it also sets the arrow's rotation.
			float angle = Mathf.Atan2(ScreenPos.y, ScreenPos.x);
			angle -= 90 * Mathf.Deg2Rad;
			
			float cos = Mathf.Cos(angle);
			float sin = -Mathf.Sin(angle);
			
			ScreenPos = CenterPos + new Vector3(sin * 150, cos * 150, 0);
			// Slope used to place the arrow on the edge of a box of 0.3 x the half screen around
			// the center: first on the top or bottom edge, then clamped to a side edge. When sin
			// is 0, m is infinite and x becomes 0.
			float m = cos/sin;
			
			Vector3 screenBounds = CenterPos*0.3f;
			
			if(cos>0) ScreenPos =  new Vector3(screenBounds.y/m, screenBounds.y, 0);
			else ScreenPos =  new Vector3(-screenBounds.y/m, -screenBounds.y, 0);
			
			if (ScreenPos.x> screenBounds.x) //out of side
				ScreenPos= new Vector3(screenBounds.x, screenBounds.x * m, 0);
			else if (ScreenPos.x < -screenBounds.x) //out of other side
				ScreenPos= new Vector3(-screenBounds.x, -screenBounds.x * m, 0);
			
			ScreenPos += CenterPos;
			
			//고정 해상도로 인한 정보 수정
			BossArrow.transform.localPosition = GAME.GetInstance().Player.PlayerUi.UICamera.ScreenToWorldPoint(ScreenPos);
			BossArrow.transform.localRotation = Quaternion.Euler(0, 0, angle*Mathf.Rad2Deg);
		}
	}
	
	public void CheckDirection()
	{
		if(bUseDirectionMgr == true)
		{
			return;
		}
		//NPC 좌표와 화살표 방향 일치 작업
		
		//보는 카메라가 있어야만 계산함.
		//Title이나 중간에 Camera가 없는 상태 에러방지
		if (Camera.main && Camera.main.enabled)
		{
			if( !GAME.GetInstance().Player || !GAME.GetInstance().Player.PlayerUi || 
					!GAME.GetInstance().Player.PlayerUi.UIControl || 
					!GAME.GetInstance().Player.PlayerUi.UIControl.gameObject.activeSelf ) 
				return;
			
			
			Vector3 ScreenPos;
			Vector3 MaxResolution = new Vector3(Screen.width, Screen.height, 0);
			Vector3 CenterPos = MaxResolution/2;
			for (int i = 0; i < RespawnNPC.Count; i++)
			{	
				// Arrows are indexed by NPC position, so skipped NPCs keep their entry and only
				// hide the arrow.
				if(RespawnNPC[i] && RespawnNPC[i].bUseDirectionMgr ==false)
				{
					StartCoroutine(ActiveFalseAfterFrame( Arrow[i] ));
					continue;
				}
				else if( !RespawnNPC[ i ] )
				{
					Arrow[i].SetActive(false);
					continue;
				}
				else
				{
					//캐릭터가 죽음에 의한 처리
					if(RespawnNPC[ i ].isHpZero())
					{
						Arrow[i].SetActive(false);
						continue;
					}
				}
				
				//NPC의 스크린상 위치를 구함
				ScreenPos = Camera.main.WorldToScreenPoint(RespawnNPC[i].transform.position);
				//만약 국민이나 수비병의 거리가 카메라 내부에 잡히면, 화살표를 없앰.
				if(ScreenPos.z > 0 && ScreenPos.x > 0 && ScreenPos.x < Screen.width && ScreenPos.y > 0 && ScreenPos.y < Screen.height)
				{		
					StartCoroutine(ActiveFalseAfterFrame( Arrow[i] ));
					continue;
				}
				
				Arrow[i].SetActive(true);
				
				
				if (ScreenPos.z< 0) ScreenPos *= -1;
				//무조건 화면 중앙에 화살표가 뜨는 것을 막음.
				ScreenPos -= CenterPos;
				
				//아크 탄젠트 값을 구해 각도로 변환
				float angle = Mathf.Atan2(ScreenPos.y, ScreenPos.x);
				angle -= 90 * Mathf.Deg2Rad;
				
				//코사인, 사인으로 구해서 화살의 중심이 기존에 설정해둔 원을 중심으로 돌게 함.
				float cos = Mathf.Cos(angle);
				float sin = -Mathf.Sin(angle);
				//화살표를 정점 근처에서 화살촉이 보이도록 150 Pixel정도 띄우게 함
				ScreenPos = CenterPos + new Vector3(sin * 150, cos * 150, 0);
				float m = cos/sin;
				
				//구한 각도에 알맞게 화살표를 우리가 정한 원의 반지름에 위치 시킴.
				
				Vector3 screenBounds = CenterPos*0.3f;
				if(cos>0) ScreenPos =  new Vector3(screenBounds.y/m, screenBounds.y, 0);
				else ScreenPos =  new Vector3(-screenBounds.y/m, -screenBounds.y, 0);
								
				
				if (ScreenPos.x> screenBounds.x) //out of side
					ScreenPos= new Vector3(screenBounds.x, screenBounds.x * m, 0);
				else if (ScreenPos.x < -screenBounds.x) //out of other side
					ScreenPos= new Vector3(-screenBounds.x, -screenBounds.x * m, 0);

				ScreenPos += CenterPos;
				
				//이미지를 변환/회전 시킴.
				Arrow[i].transform.localPosition = GAME.GetInstance().Player.PlayerUi.UICamera.ScreenToWorldPoint(ScreenPos);
				Arrow[i].transform.localRotation = Quaternion.Euler(0, 0, angle*Mathf.Rad2Deg);
			}
		}
	}
	
	//스테이지 클리어시 등록된 NPC를 모두 죽이고 화살표를 제거함.
	
	private bool OnAllKill = false;
		
	/// <summary>
	/// Sets OnAllKill first so the RemoveNPC calls caused by the deaths do not index into lists
	/// that are being cleared.
	/// </summary>
	public void RespawnNPCAllDie()
	{
		OnAllKill = true;		
		foreach(var vNpc in RespawnNPC)
		{
			if( vNpc && vNpc.gameObject.activeSelf )
			{
				vNpc.CharacterUI.HideHp();
				vNpc.stat.HP = 0;
				vNpc.changePawnState(CALRERO.CHAR_STATE.DIE);
			}			
		}
		
		foreach(var vObj in Arrow)
		{
			Destroy(vObj);
		}
		
		RespawnNPC.Clear();
		Arrow.Clear();
 	}	

	public GameObject BossTrigger;
	public GameObject BossArrow;
	public bool BosstriggerActive = false;

	//배열로 화살표 제어 시도
	public List<Pawn> RespawnNPC = new List<Pawn>();
	public List<GameObject> Arrow = new List<GameObject>();
	public CameraController CamCon;
	public bool bUseDirectionMgr = false;
	
	/// <summary>
	/// Recomputes arrows every frame while NPCs are tracked or the boss trigger is active.
	/// </summary>
	void Update () 
	{
		if (RespawnNPC.Count != 0)
			CheckDirection();
		if(BosstriggerActive)
			CheckBossDirection();
	}            
}
