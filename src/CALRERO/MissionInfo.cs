namespace CALRERO
{
	public struct stMissionInfo {
		public int 	nWorldID;	//월드 아이디
		public int 	nStageID;	//스테이지 아이디
		public int 	nRank;		//랭크
		public int 	nEngageCnt;	//시도한 횟수
		public int  nResetInitCnt; //초기화 한 횟수
		public bool IsClear;	//클리어 여부
		public bool IsLock;		//잠금 여부

		/// <summary>
		/// Missing fields get defaults: world 1, stage 0, and counts 0. The stage id falls back to
		/// dungeonid when stageid is absent.
		/// </summary>
		public stMissionInfo(JSONObject json)
		{
			nWorldID 		= 1;
			if( json.Has("worldid") )
				nWorldID = json.GetInt("worldid");
			
			// Rank is read with no Has check, unlike the other fields.
			nRank 		= json.GetInt("rank");

			nStageID 	= 0;
			if( json.Has("stageid") )
				nStageID = json.GetInt("stageid");
			else if( json.Has("dungeonid") )
				nStageID = json.GetInt("dungeonid");

			nEngageCnt 	= 0;
			if( json.Has("challengecount") )
				nEngageCnt = json.GetInt("challengecount");
			
			nResetInitCnt 	= 0;
			if( json.Has("resetcount") )
				nResetInitCnt = json.GetInt("resetcount");
			
			IsClear 	= false;
			IsLock 		= false;
		}

		/// <summary>
		/// 미션 정보 초기화.
		/// </summary>
		/// <returns>The M mission info.</returns>
		/// <param name="worldID">World I.</param>
		/// <param name="stageID">Stage I.</param>
		/// <param name="rank">Rank.</param>
		/// <param name="engageCnt">Engage cnt.</param>
		/// <param name="resetCnt">Reset cnt.</param>
		public stMissionInfo InitMissionInfo(int worldID , int stageID, int rank, int engageCnt = 0, int resetCnt = 0)
		{
			nWorldID 		= worldID;
			nStageID 		= stageID;
			nRank 			= rank;
			nEngageCnt 		= engageCnt;
			nResetInitCnt 	= resetCnt;

			return this;
		}

		/// <summary>
		/// 클리어 상태 반영시.
		/// </summary>
		/// <param name="bClear">If set to <c>true</c> b clear.</param>
		/// <param name="bLock">If set to <c>true</c> b lock.</param>
		public void InitClearState(bool bClear, bool bLock)
		{
			IsClear 		= bClear;
			IsLock 			= bLock;
		}

		/// <summary>
		/// This adds to the engage count rather than setting it.
		/// </summary>
		public void SetEngageCnt(int nCnt)
		{
			nEngageCnt += nCnt;
		}

		public void SetResetCnt(int nCnt)
		{
			nResetInitCnt += nCnt;
		}

		public void SetClearRank(int _nRank)
		{
			nRank = _nRank;
		}


	}//struct stMissionInfo {

	/// <summary>
	/// 월드단위 미션 -> 원정 미션에서 쓰일 정보들.
	/// </summary>
	public struct MissionRewardInfo {
		public int		nWorldID;	//월드 아이디
		public int		nRankCnt;	//총 랭크 갯수	
		public bool		bHalfClear;	//1/2 클리어 여부 정보
		public bool		bAllClear;	//전체 클리어 여부 정보

		/// <summary>
		/// Values other than 0 or 1 leave the flags unchanged.
		/// </summary>
		public void InitRewardInfo(int worldID, int rankCnt, int haldClear = 0, int allClear = 0)
		{ 
			nWorldID 	= worldID;
			nRankCnt 	= rankCnt;
			if( haldClear == 1 )	bHalfClear = true;
			else if( haldClear == 0 ) 	bHalfClear = false;

			if( allClear == 1 )		bAllClear = true;
			else if( allClear == 0 ) 	bAllClear = false;

		}

		/// <summary>
		/// Index 1 sets half clear and index 2 sets all clear; any other index does nothing.
		/// </summary>
		public void SetRewardState(int nIndex, bool bState)
		{
			if( nIndex == 1 )
			{
				bHalfClear = bState;
			}
			else if( nIndex == 2 )
			{
				bAllClear = bState;
			}
		}

		/// <summary>
		/// 랭크 총 카운트 
		/// 시작 아이디는 0에서부터 , 고로 0,1,2 = (3개) 이런식. 
		/// </summary>
		/// <param name="nCnt">N cnt.</param>
		public void AddRankCnt(int nCnt)
		{
			nRankCnt += nCnt;
		}
	}
}//namespace CALRERO{
