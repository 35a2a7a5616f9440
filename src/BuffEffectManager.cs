/*
 * Keeps and applies timed stat effects on pawns. Requests go through AddBuffQueue into BuffQueue,
 * and Update drains one entry per frame through CheckBuffQueue into AddBuffEffect. AddBuffEffect
 * reads the effect row from BUFF_EFFECT_Dic, settles overlap with a held buff of the same ID,
 * spawns the visual object, appends a stBuffInfo to the target's BuffList and calls
 * BuffEffectManage; that method's switch changes stats and starts coroutines, which call it back
 * with bAdd false when the lifetime ends. Passive triggers run through CheckPassiveBuff and
 * CheckBuffByState, which test a BUFF_Dic row's condition against the current event and queue its
 * effect IDs. In matched battles, NeedClientProcess and IsPvPAndTargetNotMe drop most requests,
 * and AddPVPBuffEffect with AddPVPBuffState handles add and remove calls that carry their own
 * values. BuffList entries are structs, so Remove and Contains match by field values, and bUsing
 * and stopkey are shared between the queue, the add path and the timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public class BuffEffectManager : MonoBehaviour
{
	/// <summary>
	/// The pawn on the same GameObject, cached in Awake. The PvP, passive and clearing methods act
	/// on it, while AddBuffEffect and BuffEffectManage act on whatever target they are given.
	/// </summary>
	public Pawn thisPawn;
	/// <summary>
	/// Names of effect objects spawned as children of a pawn. ClearAllBuffstate destroys any child
	/// whose name appears here, which also catches objects that no BuffList entry refers to any
	/// more.
	/// </summary>
	public List<string> AddedBuffNameList = new List<string>();
	/// <summary>
	/// Suffix appended to each spawned effect object's name so that children can be told apart by
	/// name. It goes up after each spawn and is set back to 0 once it passes 100, so suffixes run 0
	/// to 100 and then repeat.
	/// </summary>
	public int effectnamecount;
	/// <summary>
	/// When true, guild effects take Value2 directly. When false, they use Value times
	/// nYesterdayAttendenceNum, clamped to 0..Value2. Example: Value 2, attendance 7 and Value2 10
	/// give 14, which is clamped to 10.
	/// </summary>
	public bool bHaveGuildSKillBuff;
	public int nGuildLevel;
	public int nYesterdayAttendenceNum;
	/// <summary>
	/// Extra invincibility time in seconds, recorded when an Invincible buff arrives while the pawn
	/// is already IMMORTAL. Together with InvicibleAddTime, it lets the running
	/// ReleaseContinusEffect wait out the rest before returning the pawn to NORMAL. A newer arrival
	/// overwrites both.
	/// </summary>
	public float InvincibleAddLifeTime;
	public System.DateTime InvicibleAddTime;
	/// <summary>
	/// Sum of the values of the Reflection buffs applied through this manager; ClearAllBuffstate
	/// sets it back to 0.
	/// </summary>
	public float fReflectionValue;
	/// <summary>
	/// Active buffs. Entries are value copies, so List.Remove and Contains find an entry only when
	/// every field matches the copy a timer kept. FindSameEffectID returns the first entry with an
	/// ID even when Duplicate overlap has stacked several.
	/// </summary>
	public List<stBuffInfo> BuffList = new List<stBuffInfo>();
	/// <summary>
	/// BUFF_Dic keys this pawn reacts to in CheckPassiveBuff. SetPassiveEffectID fills the list,
	/// and zero IDs are skipped both when filling and when checking.
	/// </summary>
	public List<int> PassiveEffectID = new List<int>();
	/// <summary>
	/// Effect type whose pending timer should quit without undoing anything. AddBuffEffect sets it
	/// on Renewal after undoing the old buff itself. The first RemoveAddedEffect or
	/// CheckTimeAddEffectAndRemove loop of that type to reach its check clears it and ends, so one
	/// key stops only one timer.
	/// </summary>
	public string stopkey = string.Empty;
	/// <summary>
	/// Pending AddBuffEffect calls. CheckBuffQueue takes at most one per frame, so a burst of three
	/// queued buffs lands over three frames.
	/// </summary>
	public Queue<AddbuffInfo> BuffQueue = new Queue<AddbuffInfo>();
	/// <summary>
	/// Enemy-aimed buffs from a charging attack, held until this pawn's next ATTACK or DIE check
	/// hands them to AddBuffQueue with the hit pawn as target.
	/// </summary>
	public List<AddbuffInfo> DelayAddBuff = new List<AddbuffInfo>();

	/// <summary>
	/// Frames in a row that CheckBuffQueue saw pending entries while bUsing was set. Past 10, the
	/// flag is forced off so the queue can move again.
	/// </summary>
	private int LoopingCount;
	public bool bDebug;
	/// <summary>
	/// True while AddBuffEffect is running. Each return in that method clears it, and
	/// CheckBuffQueue holds back the queue while it is set.
	/// </summary>
	private bool bUsing;
	/// <summary>
	/// When set, ends the endless tick loop of CheckTimeAddEffectAndRemove at its next tick.
	/// Nothing in this class clears it.
	/// </summary>
	public bool bHardBreak;
	/// <summary>
	/// Last entry taken from BuffQueue, whose values are passed to AddBuffEffect.
	/// </summary>
	private AddbuffInfo TempBuffinfo;

	/// <summary>
	/// Counts renewals of each move speed buff ID; a timer started before a renewal ends without
	/// undoing anything.
	/// </summary>
	private Dictionary<int, int> MoveSpeedRenewCount = new Dictionary<int, int>();

	/// <summary>
	/// Animator parameter IDs, hashed once per component and used for every stun start and end.
	/// </summary>
	private int Hash_bStun = Animator.StringToHash("bStun");
	private int Hash_tStun = Animator.StringToHash("tStun");

	/// <summary>
	/// One active buff as stored in BuffList: the table values from BUFF_EFFECT_Dic, plus who cast
	/// it, the name of its spawned effect object, and the caster's relation point and skill AP at
	/// add time. Because it is a struct, every method that changes or passes it works on a copy,
	/// and removal relies on finding an equal copy.
	/// </summary>
	public struct stBuffInfo
	{
		public int buffID;
		public Pawn Target;
		public Pawn CasterPawn;

		public string EffectPrefeb;
		public string EffectType;
		public string ValueType;

		/// <summary>
		/// Value and Value2 come from table columns 5 and 6 in AddBuffEffect, or from the caller in
		/// AddPVPBuffEffect. Their meaning depends on EffectType: for example a skill group ID and
		/// an amount, a projectile action code and an ID, or a protection kind and an amount.
		/// </summary>
		public float Value;
		public double Value2;
		/// <summary>
		/// Seconds until the buff ends. A value of 0 or less means RemoveAddedEffect starts no
		/// expiry wait. Exactly -1 on a tick effect makes CheckTimeAddEffectAndRemove loop without
		/// end.
		/// </summary>
		public float lifeTime;
		/// <summary>
		/// Seconds between ticks in CheckTimeAddEffectAndRemove; 0 or less means no ticking at all.
		/// </summary>
		public float CheckTime;

		/// <summary>
		/// Name of the spawned child effect object, or "None" when the table has no prefab. It is
		/// shared between entries on Duplicate and Renewal overlap.
		/// </summary>
		public string CurrentEffect;

		/// <summary>
		/// The caster's RelationPoint when another pawn added the buff, raised to 1 if it was 0.
		/// Bubble effect types multiply by it. Self-cast buffs keep 0.
		/// </summary>
		public int relationpoint;
		public float currentAP;
		public int SKillLevel;

		/// <summary>
		/// Overlap rule passed in with the request: "Ignore", "Renewal" or "Duplicate". Any other
		/// string adds a new entry with no special handling.
		/// </summary>
		public string Overlap;

		/// <summary>
		/// Matches six types exactly, so a name such as FaintLifeTime does not count.
		/// </summary>
		public bool isAbnormalStateBuff()
		{
			if (EffectType == "Stun" || EffectType == "StunBubble" || EffectType == "Invincible" || EffectType == "InvincibleBubble" || EffectType == "ElectricShock" || EffectType == "ElectricShockBubble")
			{
				return true;
			}
			return false;
		}

		public void Dump()
		{
			string msg = " buffID:" + buffID;
			msg += "\n BuffOwner:" + Target;
			msg += "\n tempPawn:" + CasterPawn;
			msg += "\n EffectPrefeb:" + EffectPrefeb;
			msg += "\n EffectType:" + EffectType;
			msg += "\n ValueType:" + ValueType;
			msg += "\n Value:" + Value;
			msg += "\n Value2:" + Value2;
			msg += "\n lifeTime:" + lifeTime;
			msg += "\n CheckTime:" + CheckTime;
			msg += "\n CurrentEffect:" + CurrentEffect;
			msg += "\n relationpoint:" + relationpoint;
			msg += "\n currentAP:" + currentAP;
			msg += "\n SKillLevel:" + SKillLevel;
			msg += "\n Overlap:" + Overlap;
		}
	}

	/// <summary>
	/// Arguments of one queued AddBuffEffect call, kept by value in BuffQueue and DelayAddBuff.
	/// </summary>
	public struct AddbuffInfo
	{
		public int effectid;
		public Pawn target;
		public string overlap;
		public Pawn CasterPawn;
		public bool passiveoff;
		public bool bsim;
	}

	// Use this for initialization
	private void Awake()
	{
		// Cached once so that later methods do not look the Pawn up again.
		thisPawn = gameObject.GetComponent<Pawn>();
	}

	/// <summary>
	/// Sets the guild information.
	/// </summary>
	/// <param name="GuildLevel">Guild level.</param>
	/// <param name="nAttendenceNum">N attendence number.</param>
	/// <param name="bHaveBuff">If set to <c>true</c> b have buff.</param>
	public void SetGuildInfo(int GuildLevel, int nAttendenceNum, bool bHaveBuff)
	{
		// Stores the numbers that the Guild effect cases read when they are applied, so it must
		// run before those buffs are added for the numbers to take effect.
		nGuildLevel = GuildLevel;
		nYesterdayAttendenceNum = nAttendenceNum;
		bHaveGuildSKillBuff = bHaveBuff;
	}

	// 패시브 효과 id 넣기
	public void SetPassiveEffectID(bool bService = false)
	{
		// Data pawns take their IDs from the AutoSkillPC component, all other pawns from the
		// game-wide list, and zeros are dropped. The list is appended to and never cleared here,
		// so a second call adds every ID again, and CheckPassiveBuff would then check each one
		// twice.
		if (thisPawn.bDataPawn)
		{
			for (int i = 0; i < gameObject.GetComponent<AutoSkillPC>().DataPassiveBuffID.Count; i++)
			{
				if (gameObject.GetComponent<AutoSkillPC>().DataPassiveBuffID[i] != 0)
				{
					PassiveEffectID.Add(gameObject.GetComponent<AutoSkillPC>().DataPassiveBuffID[i]);
				}
			}
		}
		else
		{
			for (int i = 0; i < GAME.GetInstance().PassiveBuffID.Count; i++)
			{
				if (GAME.GetInstance().PassiveBuffID[i] != 0)
				{
					PassiveEffectID.Add(GAME.GetInstance().PassiveBuffID[i]);
				}
			}
		}

		// Only the locally played pawn, and only when not called for the service case, gets the
		// two fixed IDs for its CODE. CheckPassiveBuff lets these fire only while the attacker or
		// the target is in fever time.
		if (!thisPawn.bNPC && !thisPawn.bNetPlayer && !bService)
		{
			if (thisPawn.CODE == 1)
			{
				PassiveEffectID.Add(100000000);
				PassiveEffectID.Add(100000001);
			}
			else if (thisPawn.CODE == 2)
			{
				PassiveEffectID.Add(200000000);
				PassiveEffectID.Add(200000001);
			}
		}
	}

	// 버프에 같은 효과가 있는지 확인함
	public int FindSameEffectID(int nEffectID, bool bBuffList = true)
	{
		// Linear search that returns the index of the first match, or the list's Count when
		// nothing matches, so callers test the result against Count rather than against -1.
		// Example: three buffs, none with the ID, gives 3.
		if (bBuffList)
		{
			for (int i = 0; i < BuffList.Count; i++)
			{
				if (BuffList[i].buffID == nEffectID)
				{
					return i;
				}
			}
			return BuffList.Count;
		}
		else
		{
			for (int i = 0; i < PassiveEffectID.Count; i++)
			{
				if (PassiveEffectID[i] == nEffectID)
				{
					return i;
				}
			}
			return PassiveEffectID.Count;
		}
	}

	// 객체가 같은 상태이상 버프를 가지고 있는 지 판단
	public bool FindSameStateType(string type)
	{
		// Contains is a substring test, so asking for "Stun" also finds a StunBubble buff, and
		// "Bleeding" also finds BleedingBubble.
		for (int i = 0; i < BuffList.Count; i++)
		{
			if (BuffList[i].EffectType.Contains(type))
			{
				return true;
			}
		}
		return false;
	}

	#region 버프 저장 및 관리 관련
	/// <summary>
	/// Nets the add buff effect.
	/// </summary>
	/// <param name="effectID">Effect I.</param>
	/// <param name="target">Target.</param>
	/// <param name="Overlap">Overlap.</param>
	/// <param name="PassiveOff">If set to <c>true</c> passive off.</param>
	private void netAddBuffEffect(int effectID, Pawn target, string Overlap, Pawn casterPawn, bool PassiveOff)
	{
		// Tells the server about a buff only when the caster (or the target, if there is no
		// caster) is driven by a PlayerController, and the game is in a battle other than the 1 vs
		// 1 bot mode.
		PlayerController casterController = null;

		if (casterPawn != null)
		{
			casterController = (casterPawn.controller as PlayerController);
		}
		else
		{
			casterController = (target.controller as PlayerController);
		}

		if (casterController)
		{
			if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE)
			{
				if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
				{
					NetClient.GetInstance().SendAddBuffEffect(effectID, target, Overlap, casterPawn, PassiveOff);
				}
			}
		}
	}

	/// <summary>
	/// Sims the add buff effect.
	/// </summary>
	/// <param name="effectID">Effect I.</param>
	/// <param name="target">Target.</param>
	/// <param name="Overlap">Overlap.</param>
	/// <param name="PassiveOff">If set to <c>true</c> passive off.</param>
	public void SimAddBuffEffect(int effectID, Pawn target, string Overlap, Pawn casterPawn, bool PassiveOff, float value1, double value2, int nadd)
	{
		// Forwards to AddPVPBuffEffect with the arguments reordered. nadd 1 adds the buff, and any
		// other value removes it.
		AddPVPBuffEffect(effectID, target, Overlap, casterPawn, nadd, value1, value2, PassiveOff);
	}

	// 버프 효과 추가시 호출하는 메인 함수
	/// <summary>
	/// Adds the buff effect.
	/// </summary>
	/// <param name="effectID">Effect I.</param>
	/// <param name="target">Target.</param>
	/// <param name="Overlap">Overlap.</param>
	/// <param name="PassiveOff">If set to <c>true</c> passive off.</param>
	public void AddBuffEffect(int effectID, Pawn target, string Overlap, Pawn casterPawn, bool PassiveOff = false, bool bSim = false)
	{
		// Runs the whole add for one request: checks the target, reads the effect row, settles
		// overlap with a held buff of the same ID, builds the stBuffInfo, spawns its effect object
		// and hands it to BuffEffectManage. With PassiveOff, it removes the held buff of that ID
		// instead of adding one. A null target does nothing.
		if (!target)
		{
			return;
		}

		// Dead players get nothing, but dead NPCs still pass this check.
		if (target.isHpZero())
		{
			if (!target.bNPC)
			{
				return;
			}
		}

		// Simulated Ignore requests for a buff that is already held stop here, before bUsing is
		// touched.
		if (bSim && target.BuffController.FindSameEffectID(effectID, true) != target.BuffController.BuffList.Count && Overlap == "Ignore" && !PassiveOff)
		{
			return;
		}

		// From here on, each return clears bUsing so that CheckBuffQueue can take the next entry
		// in the next frame.
		bUsing = true;
		bool bAdd = true;

		stBuffInfo Buffinfo = new stBuffInfo();
		// Index of the held buff with this ID on the target, or the list's Count if there is none.
		// It is taken once here and reused by the Renewal and PassiveOff removals below.
		int count = target.BuffController.FindSameEffectID(effectID);

		if (!Data.GetInstance().BUFF_EFFECT_Dic.ContainsKey(effectID))
		{
			bUsing = false;
			return; // 버프에 저장되지않은 ID
		}

		// Row layout as read below: 0 prefab name, 1 effect type, 2 value type, 3 lifetime, 4 tick
		// interval, 5 Value, 6 Value2.
		List<string> BuffInfo = Data.GetInstance().BUFF_EFFECT_Dic[effectID];

		// A Stun, ElectricShock or Root is refused whenever the target holds any buff whose type
		// contains the same word, even under another ID. For example, a held StunBubble blocks a
		// new Stun.
		if (BuffInfo[1].Equals("Stun") || BuffInfo[1].Equals("ElectricShock") || BuffInfo[1].Equals("Root"))
		{
			//그로기나 전격 감전 계열인 경우 버프를 또 걸지않는다.
			if (target && target.BuffController.FindSameStateType(BuffInfo[1]))
			{
				bUsing = false;
				return;
			}
		}

		if (target && target.BuffController.FindSameEffectID(effectID) != target.BuffController.BuffList.Count)
		{
			// Ignore keeps the old buff, except that a PassiveOff request must go on to the
			// removal further down.
			if (Overlap == "Ignore")//무시
			{
				if (!PassiveOff)
				{
					bUsing = false;
					return;
				}
			}
			else if (Overlap == "Renewal")//갱신
			{
				// Setting stopkey makes the old buff's timer quit quietly when it fires, because
				// the old buff is undone right below. A buff with lifetime 0 has no timer to stop.
				if (float.Parse(BuffInfo[3], CultureInfo.InvariantCulture) != 0)
				{
					target.BuffController.stopkey = BuffInfo[1];
				}

				// The new entry takes over the old effect object's name, and setting bAdd to false
				// below keeps a second object from being spawned.
				if (!BuffInfo[0].Equals("None") && !BuffInfo[0].Equals(string.Empty) && !BuffInfo[0].Equals("0"))
				{
					// 기존 버프를 대체 해줌
					Buffinfo.CurrentEffect = target.BuffController.BuffList[count].CurrentEffect;
				}

				if (target && target.BuffController.FindSameEffectID(effectID) != target.BuffController.BuffList.Count)
				{
					// Undoes the old buff with its own relation point before removing it, so the
					// stat sums stay balanced. The index is checked again because BuffEffectManage
					// can itself remove entries.
					target.BuffController.BuffEffectManage(target, target.BuffController.BuffList[count], false, target.BuffController.BuffList[count].relationpoint, false);

					if (target && target.BuffController.FindSameEffectID(effectID) == count)
					{
						if (target.BuffController.FindSameEffectID(effectID) != target.BuffController.BuffList.Count)
						{
							target.BuffController.BuffList.RemoveAt(count);
						}
					}
				}
				bAdd = false;
			}
			else if (Overlap == "Duplicate")//중복
			{
				// Duplicate adds a second entry but spawns no new object; further down, it reuses
				// the first entry's effect name.
				bAdd = false;
			}
		}

		Buffinfo.buffID = effectID;
		Buffinfo.Target = target;

		Buffinfo.EffectPrefeb = BuffInfo[0];
		Buffinfo.EffectType = BuffInfo[1];
		Buffinfo.ValueType = BuffInfo[2];
		// The invariant culture makes a value like "0.5" parse the same way on devices whose
		// locale writes a decimal comma.
		Buffinfo.Value = float.Parse(BuffInfo[5], CultureInfo.InvariantCulture);

		Buffinfo.Value2 = double.Parse(BuffInfo[6], CultureInfo.InvariantCulture);
		Buffinfo.lifeTime = float.Parse(BuffInfo[3], CultureInfo.InvariantCulture);
		Buffinfo.CheckTime = float.Parse(BuffInfo[4], CultureInfo.InvariantCulture);
		Buffinfo.Overlap = Overlap;
		Buffinfo.CasterPawn = casterPawn;
		// Relation point and skill AP are taken only from another pawn. A zero relation point is
		// raised to 1 so that Bubble products do not drop to zero.
		if (casterPawn != target && casterPawn != null)
		{
			Buffinfo.relationpoint = casterPawn.RelationPoint;
			if (Buffinfo.relationpoint == 0)
			{
				Buffinfo.relationpoint = 1;
			}
			Buffinfo.currentAP = casterPawn.SkillAp;
		}

		// The two guild buff IDs last until a server time rather than for the table lifetime.
		// Example: remaining time 5000 with server time 4400 gives 600 seconds. If that time has
		// already passed, the buff is not added.
		if (effectID == GAME.GetInstance().GBuffInfo.Buff1ID)
		{
			int Buff1RemainTime = (GAME.GetInstance().GBuffInfo.Buff1RemainTime - GAME.GetInstance().accountInfo.nServerTime);

			if (Buff1RemainTime > 0)
			{
				Buffinfo.lifeTime = Buff1RemainTime;
			}
			else
			{
				bUsing = false;
				return;
			}
		}
		if (effectID == GAME.GetInstance().GBuffInfo.Buff2ID)
		{
			int Buff2RemainTime = (GAME.GetInstance().GBuffInfo.Buff2RemainTime - GAME.GetInstance().accountInfo.nServerTime);

			if (Buff2RemainTime > 0)
			{
				Buffinfo.lifeTime = Buff2RemainTime;
			}
			else
			{
				bUsing = false;
				return;
			}
		}

		// PassiveOff never adds a buff. It undoes the held buff with the freshly built values,
		// which come from the same table row, and removes the entry at the index found earlier.
		if (PassiveOff)
		{
			if (count != BuffList.Count && BuffList.Count != 0)
			{
				target.BuffController.BuffEffectManage(target, Buffinfo, false, 0, bSim);
				target.BuffController.BuffList.RemoveAt(count);
			}
			bUsing = false;
			return;
		}

		if (!PassiveOff)
		{
			// "None", an empty string and "0" all mean the buff has no visual object.
			if (!Buffinfo.EffectPrefeb.Equals("None") && !Buffinfo.EffectPrefeb.Equals(string.Empty) && !Buffinfo.EffectPrefeb.Equals("0"))
			{
				if (bAdd)
				{
					try
					{
						// Any exception while spawning or placing the object is swallowed. The
						// buff is still added, with CurrentEffect left as it was.
						GameObject obj = target.GetEffectObj(Buffinfo.EffectPrefeb);

						obj.transform.name += target.BuffController.effectnamecount;
						target.BuffController.effectnamecount += 1;
						if (target.BuffController.effectnamecount > 100)
						{
							target.BuffController.effectnamecount = 0;
						}

						// The object is moved onto the pawn and parented to it so that it follows
						// the pawn. RemoveEffectPrefeb later finds it among the pawn's children by
						// this name.
						obj.transform.position = target.transform.position;
						obj.transform.rotation = target.transform.rotation;
						obj.transform.parent = target.transform;
						
						if (target.bNPC)
						{
							// Only NPCs get a scale from the table; players keep the prefab's own
							// scale.
							obj.transform.localScale = GetEffectScale(target, Buffinfo.EffectPrefeb);
						}
						Buffinfo.CurrentEffect = obj.transform.name;
						target.BuffController.AddedBuffNameList.Add(Buffinfo.CurrentEffect);
					}
					catch (System.Exception)
					{}
				}
				else
				{
					// On Duplicate, the new entry points at the first entry's object; Renewal
					// already copied the name above.
					if (!Buffinfo.Overlap.Equals("Renewal"))
					{
						Buffinfo.CurrentEffect = target.BuffController.BuffList[target.BuffController.FindSameEffectID(effectID)].CurrentEffect;
					}

				}
			}
			else
			{
				Buffinfo.CurrentEffect = "None";
			}

			// The entry goes into the list before BuffEffectManage runs, because many effect cases
			// take it out again right away (instant effects, refused stuns) or look for it later.
			target.BuffController.BuffList.Add(Buffinfo);
			target.BuffController.BuffEffectManage(target, Buffinfo, true, 0, bSim); // 버프의 효과를 발동시킨다.
		}

		bUsing = false;
	}

	public Vector3 GetEffectScale(Pawn target, string effectname)
	{
		List<string> EffectScaleInfo = null;
		// The scale table is read as keys 1 through Count, with column 1 holding the prefab name.
		// When several rows match, the last one wins.
		for (int i = 1; i < Data.GetInstance().EFFECT_SCALE_Dic.Count + 1; i++)
		{
			if (Data.GetInstance().EFFECT_SCALE_Dic[i][1].Equals(effectname))
			{
				EffectScaleInfo = Data.GetInstance().EFFECT_SCALE_Dic[i];
			}
		}

		if (EffectScaleInfo == null)
		{
			return Vector3.one; // 이펙트 정보가 없으면 디폴트값 1 , 1 , 1
		}

		Vector3 scale = Vector3.zero;
		// Column 22 of the target's NPC row picks which three columns of the scale row become x, y
		// and z. For example, "hmb" reads columns 5, 6 and 7, and sixteen codes share columns 17
		// to 19. Any other code, and a missing scale row, give a scale of 1 on every axis.
		switch (Data.GetInstance().NPC_Dic[target.CODE][22])
		{
			case "hmn":
				scale = new Vector3(float.Parse(EffectScaleInfo[2], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[3], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[4], CultureInfo.InvariantCulture));
				break;
			case "hmb":
				scale = new Vector3(float.Parse(EffectScaleInfo[5], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[6], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[7], CultureInfo.InvariantCulture));
				break;
			case "hmp":
				scale = new Vector3(float.Parse(EffectScaleInfo[8], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[9], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[10], CultureInfo.InvariantCulture));
				break;
			case "cwb":
				scale = new Vector3(float.Parse(EffectScaleInfo[11], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[12], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[13], CultureInfo.InvariantCulture));
				break;
			case "cwc":
				scale = new Vector3(float.Parse(EffectScaleInfo[14], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[15], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[16], CultureInfo.InvariantCulture));
				break;
			case "chos":
			case "jnbi":
			case "knwu":
			case "yepo":
			case "yrgi":
			case "jown":
			case "wnso":
			case "zega":
			case "zaza":
			case "znga":
			case "jnwi":
			case "hhdo":
			case "soha":
			case "hozo":
			case "dont":
			case "knwb":
				scale = new Vector3(float.Parse(EffectScaleInfo[17], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[18], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[19], CultureInfo.InvariantCulture));
				break;
			case "hmt":
				scale = new Vector3(float.Parse(EffectScaleInfo[20], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[21], CultureInfo.InvariantCulture), float.Parse(EffectScaleInfo[22], CultureInfo.InvariantCulture));
				break;
			default:
				scale = Vector3.one; // 이펙트 정보가 없으면 디폴트값 1 , 1 , 1
				break;
		}
		return scale;
	}
	#endregion

	public void RemoveEffect(int buffId, Pawn target)
	{
		// Looks up the first buff with the ID and force-removes its effect object from thisPawn.
		// The entry and its stat change stay.
		int cnt = target.BuffController.FindSameEffectID(buffId);
		if (cnt != BuffList.Count)
		{
			target.BuffController.RemoveEffectPrefeb(thisPawn, BuffList[cnt], true);
		}
	}

	/// <summary>
	/// Releases the continus effect.
	/// </summary>
	/// <returns>The continus effect.</returns>
	/// <param name="target">Target.</param>
	/// <param name="buffinfo">Buffinfo.</param>
	/// <param name="relationpoint">Relationpoint.</param>
	private IEnumerator ReleaseContinusEffect(Pawn target, stBuffInfo buffinfo, int relationpoint = 0, bool bSim = false)
	{
		// Timer for the state effects (stun, invincibility, electric shock and stop-skill). The
		// base wait is lifeTime, times relationpoint when one is passed. Stun and electric shock
		// then add the target's flat bonus and scale by its percent bonus. Example: lifetime 2 and
		// relation point 3 give 6, a flat bonus of 1 gives 7, and a 50 percent bonus gives 10.5
		// seconds.
		float waittime;
		if (relationpoint != 0)
		{
			waittime = buffinfo.lifeTime * relationpoint;
		}
		else
		{
			waittime = buffinfo.lifeTime;
		}


		if (buffinfo.EffectType.Equals("Stun") || buffinfo.EffectType.Equals("StunBubble"))
		{
			waittime += target.BUFF_Stat.STUN_LIFETIME_VALUE;
			waittime *= 1 + (target.BUFF_Stat.STUN_LIFETIME_PER / 100.0f);
		}

		else if (buffinfo.EffectType.Equals("ElectricShock") || buffinfo.EffectType.Equals("ElectricShockBubble"))
		{
			waittime += target.BUFF_Stat.ELECTRICSHOCK_LIFETIME_VALUE;
			waittime *= 1 + (target.BUFF_Stat.ELECTRICSHOCK_LIFETIME_PER / 100.0f);
		}

		yield return new WaitForSeconds(waittime);

		// The target may have been destroyed during the wait.
		if (target == null)
		{
			yield break;
		}

		if (buffinfo.EffectType.Equals("Invincible") || buffinfo.EffectType.Equals("InvincibleBubble"))
		{
			// If another invincibility arrived while this one ran, the timer keeps waiting for
			// what is left of it, measured from its arrival. Example: a 5 second extension set 2
			// seconds ago adds 3 more seconds. The extension is then cleared.
			if (target.BuffController.InvincibleAddLifeTime > 0)
			{
				//있으면
				System.TimeSpan ts = System.DateTime.Now - target.BuffController.InvicibleAddTime;

				if (target.BuffController.InvincibleAddLifeTime - (float)ts.TotalSeconds > 0)
				{
					yield return new WaitForSeconds(target.BuffController.InvincibleAddLifeTime - (float)ts.TotalSeconds);

				}

				target.BuffController.InvincibleAddLifeTime = 0;

			}
		}

		// The entry is removed by value before the state is reset. Stun and electric shock return
		// the pawn to NORMAL only if it is still in that state, so a state set meanwhile by
		// something else survives. Invincibility always resets to NORMAL.
		target.BuffController.BuffList.Remove(buffinfo);
		switch (buffinfo.EffectType)
		{
			case "Stun":
				RemoveEffectPrefeb(target, buffinfo);
				if (target.curState == CALRERO.CHAR_STATE.STUN)
				{
					target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
				}
				target.controller.ator.SetBool(Hash_bStun, false);
				break;
			case "StunBubble":
				RemoveEffectPrefeb(target, buffinfo);
				if (target.curState == CALRERO.CHAR_STATE.STUN)
				{
					target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
				}
				target.controller.ator.SetBool(Hash_bStun, false);
				break;
			case "Invincible":
				target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
				break;
			case "InvincibleBubble":
				target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
				break;
			case "ElectricShock":
				RemoveEffectPrefeb(target, buffinfo);
				if (target.curState == CALRERO.CHAR_STATE.ELECTRIC)
				{
					target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
				}
				break;
			case "ElectricShockBubble":
				RemoveEffectPrefeb(target, buffinfo);
				if (target.curState == CALRERO.CHAR_STATE.ELECTRIC)
				{
					target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
				}
				break;
			case "StopSkill":
				target.controller.bStopSkill = false;
				break;
		}



	}

	/// <summary>
	/// Removes the added effect.
	/// </summary>
	/// <returns>The added effect.</returns>
	/// <param name="target">Target.</param>
	/// <param name="buffinfo">Buffinfo.</param>
	/// <param name="relationpoint">Relationpoint.</param>
	private IEnumerator RemoveAddedEffect(Pawn target, stBuffInfo buffinfo, int relationpoint = 0)
	{
		// Expiry timer for stat buffs. After the lifetime, it undoes the buff through
		// BuffEffectManage with bAdd false and removes its object. A lifetime of 0 or less means
		// the buff never expires this way. Bleeding, Flaming and Poison get the target's flat and
		// percent lifetime bonuses, as in the other timers.
		if (buffinfo.lifeTime <= 0)
		{
			yield break;
		}

		float realLifetime;
		if (buffinfo.EffectType.Equals("Bleeding"))
		{
			realLifetime = buffinfo.lifeTime + target.BUFF_Stat.BLEEDING_LIFETIME_VALUE;
			realLifetime *= 1 + target.BUFF_Stat.BLEEDING_LIFETIME_PER / 100.0f;
		}
		else if (buffinfo.EffectType.Equals("Flaming"))
		{
			realLifetime = buffinfo.lifeTime + target.BUFF_Stat.FLAMING_LIFETIME_VALUE;
			realLifetime *= 1 + target.BUFF_Stat.FLAMING_LIFETIME_PER / 100.0f;
		}
		else if (buffinfo.EffectType.Equals("Poison"))
		{
			realLifetime = buffinfo.lifeTime + target.BUFF_Stat.POISON_LIFETIME_VALUE;
			realLifetime *= 1 + target.BUFF_Stat.POISON_LIFETIME_PER / 100.0f;
		}
		else
		{
			realLifetime = buffinfo.lifeTime;
		}
		yield return new WaitForSeconds(realLifetime);
		if (target == null)
		{
			yield break;
		}

		// A Renewal has already undone this buff, so the timer consumes the stop key and leaves
		// without undoing it a second time.
		if (stopkey.Equals(buffinfo.EffectType))
		{
			stopkey = string.Empty;
			yield break;
		}

		// The buff is undone only if an equal entry is still listed. A buff removed by PassiveOff,
		// Renewal or ClearAllBuffstate has already been undone.
		if (target.BuffController.BuffList.Contains(buffinfo))
		{
			target.BuffController.BuffList.Remove(buffinfo);
			target.BuffController.BuffEffectManage(target, buffinfo, false, relationpoint, false);
			RemoveEffectPrefeb(target, buffinfo);
		}
	}

	/// <summary>
	/// Removes the added effect skill group.
	/// </summary>
	/// <returns>The added effect skill group.</returns>
	/// <param name="target">Target.</param>
	/// <param name="buffinfo">Buffinfo.</param>
	private IEnumerator RemoveAddedEffectSkillGroup(Pawn target, stBuffInfo buffinfo, Pawn.SkillGroupBUff SGBuff)
	{
		// Expiry for skill-group buffs: removes the exact SkillGroupBUff record that
		// BuffEffectManage added and force-removes the effect object.
		if (buffinfo.lifeTime <= 0)
		{
			yield break;
		}

		yield return new WaitForSeconds(buffinfo.lifeTime);
		if (target == null)
		{
			yield break;
		}

		target.SkillBuff.Remove(SGBuff);
		RemoveEffectPrefeb(target, buffinfo, true);
	}

	/// <summary>
	/// Needs the cal take demage.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="buffinfo">Buffinfo.</param>
	/// <param name="bPierce">If set to <c>true</c> b pierce.</param>
	/// <param name="relationpoint">Relationpoint.</param>
	private void NeedCalTakeDemage(Pawn target, stBuffInfo buffinfo, bool bPierce, int relationpoint = 0)
	{
		// One-shot damage from a buff, based on the caster's stats. Percent: the average of min
		// and max attack times Value percent, minus the defence point. Flat: Value minus the
		// defence point. Bubble types with a relation point multiply Value by it, and pierce skips
		// the defence point. Example: attack 100 to 200, Value 20 percent and defence 10 give 150
		// * 0.2 - 10 = 20.
		STAT AttackerStat = null;
		STAT TargetStat = target.stat;
		// A self-cast buff has no attacker stats, so its damage stays 0 and nothing is dealt.
		if (buffinfo.CasterPawn != buffinfo.Target)
		{
			AttackerStat = buffinfo.CasterPawn.stat;
		}

		float normaldamage = 0;
		if (AttackerStat != null)
		{
			if (!bPierce)
			{
				if (buffinfo.ValueType == "Percent")
				{
					normaldamage = ((AttackerStat.ATTACK_MIN + AttackerStat.ATTACK_MAX) * 0.5f) * (buffinfo.Value / 100.0f) - TargetStat.DEFENCE_POINT;
				}
				else
				{
					normaldamage = (buffinfo.Value - TargetStat.DEFENCE_POINT);
				}

				if (buffinfo.EffectType.Contains("Bubble"))
				{
					if (relationpoint != 0)
					{
						if (buffinfo.ValueType == "Percent")
						{
							normaldamage = ((AttackerStat.ATTACK_MIN + AttackerStat.ATTACK_MAX) * 0.5f) * (buffinfo.Value * relationpoint / 100.0f) - TargetStat.DEFENCE_POINT;
						}
						else
						{
							normaldamage = (buffinfo.Value * relationpoint - TargetStat.DEFENCE_POINT);
						}
					}
				}
			}
			else
			{
				normaldamage = (AttackerStat.ATTACK_MIN + AttackerStat.ATTACK_MAX) * 0.5f * (buffinfo.Value / 100.0f);
			}

		}
		// Defence power then scales the result as a percent cut: 20 damage with power 25 becomes
		// 15.
		normaldamage *= (1 - (TargetStat.DEFENCE_POWER / 100.0f));


		// For players, the damage goes to the server first and is applied locally only outside
		// battle or in the bot mode. NPC targets skip the network step. The cast to int truncates,
		// so 15.9 deals 15.
		if (!target.isHpZero() && normaldamage != 0 && !target.bNPC)
		{
			netNeedCalDamage(target, TargetStat.LEVEL, normaldamage, buffinfo);

			if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.BATTLE || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				target.takeDamage((int)normaldamage, buffinfo.CasterPawn, false, false, true, false, false, -1, 0);

				if (!target.bNPC)
				{
					target.checkDie();
				}
			}
		}
		else if (normaldamage != 0 && target.bNPC)
		{
			if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.BATTLE || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				target.takeDamage((int)normaldamage, buffinfo.CasterPawn, false, false, true, false, false, -1, 0);

				if (!target.bNPC)
				{
					target.checkDie();
				}
			}
		}
	}

	/// <summary>
	/// Checks the time add effect and remove.
	/// </summary>
	/// <returns>The time add effect and remove.</returns>
	/// <param name="target">Target.</param>
	/// <param name="buffinfo">Buffinfo.</param>
	/// <param name="relationpoint">Relationpoint.</param>
	private IEnumerator CheckTimeAddEffectAndRemove(Pawn target, stBuffInfo buffinfo, int relationpoint = 0)
	{
		// Tick coroutine for damage over time and for heal or mana over time. Damage is computed
		// once at the start from the current stats, so stat changes during the buff do not change
		// later ticks. A CheckTime of 0 or less starts nothing and removes nothing.
		if (buffinfo.CheckTime <= 0)
		{
			yield break;
		}

		float counttime = 0;
		float realLifetime;

		// The flat bonus is added first, then the percent bonus applied: a bleeding lifetime of 4
		// with flat 2 and 50 percent gives (4 + 2) * 1.5 = 9 seconds.
		if (buffinfo.EffectType.Equals("Bleeding"))
		{
			realLifetime = buffinfo.lifeTime + target.BUFF_Stat.BLEEDING_LIFETIME_VALUE;
			realLifetime *= 1 + target.BUFF_Stat.BLEEDING_LIFETIME_PER / 100.0f;
		}
		else if (buffinfo.EffectType.Equals("Flaming"))
		{
			realLifetime = buffinfo.lifeTime + target.BUFF_Stat.FLAMING_LIFETIME_VALUE;
			realLifetime *= 1 + target.BUFF_Stat.FLAMING_LIFETIME_PER / 100.0f;
		}
		else if (buffinfo.EffectType.Equals("Poison"))
		{
			realLifetime = buffinfo.lifeTime + target.BUFF_Stat.POISON_LIFETIME_VALUE;
			realLifetime *= 1 + target.BUFF_Stat.POISON_LIFETIME_PER / 100.0f;
		}
		else
		{
			realLifetime = buffinfo.lifeTime;
		}


		STAT Att = null;
		STAT Def = target.stat;
		if (buffinfo.CasterPawn != buffinfo.Target)
		{
			Att = buffinfo.CasterPawn.stat;
		}

		float normaldamage = 0;

		if (Att != null)
		{

			if (buffinfo.ValueType == "Percent")
			{
				normaldamage = ((Att.ATTACK_MIN + Att.ATTACK_MAX) * 0.5f) * (buffinfo.Value / 100.0f) - Def.DEFENCE_POINT;
			}
			else
			{
				normaldamage = (buffinfo.Value - Def.DEFENCE_POINT);
			}

			if (buffinfo.EffectType.Contains("Bubble"))
			{
				if (relationpoint != 0)
				{
					if (buffinfo.ValueType == "Percent")
					{
						normaldamage = ((Att.ATTACK_MIN + Att.ATTACK_MAX) * 0.5f) * (buffinfo.Value * relationpoint / 100.0f) - Def.DEFENCE_POINT;
					}
					else
					{
						normaldamage = (buffinfo.Value * relationpoint - Def.DEFENCE_POINT);
					}
				}
			}
			// Defence power cuts the damage by its percent. A player target in a matched battle
			// other than the bot mode is then scaled again by the PvP constant for its level.
			normaldamage *= (1 - (Def.DEFENCE_POWER / 100.0f));

			//  중독 출혈 ... 등등
			if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE)
			{
				if (NetClient.GetInstance().bMatching == true)
				{
					if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
					{
						if (!target.bNPC)
						{
							normaldamage *= Data.GetInstance().GetPvPConstValue(GAME.GetInstance().playSubMode, Def.LEVEL);
						}
					}
				}
			}

		}

		// Every tick deals at least 1, which also covers a self-cast damage buff whose computed
		// damage was 0.
		if (normaldamage < 1)
		{
			normaldamage = 1;
		}

		// A value of exactly -1 (a table lifetime of -1 with no bonus for the type) means an
		// endless loop. It runs while the game is not in battle, the target is the local player's
		// pawn, or the mode is the bot mode. A dead target waits frame by frame without ticking.
		// The loop ends on a destroyed target, on bHardBreak, or on a matching stop key.
		if (realLifetime == -1)
		{
			while (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.BATTLE || (NetClient.GetInstance().myPlayer != null && target == NetClient.GetInstance().myPlayer.pawn) || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			{
				if (target == null)
				{
					yield break;
				}
				else if (target.bDied == true)
				{
					yield return null;
					continue;
				}

				if (bHardBreak)
				{
					yield break;
				}
				if (stopkey.Equals(buffinfo.EffectType))
				{
					stopkey = string.Empty;
					yield break;
				}

				// The plain types are matched exactly, so a CurHPBubble buff takes its own branch.
				if (buffinfo.EffectType.Equals("CurHP"))
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.addHP((int)buffinfo.Value, buffinfo.buffID);
					}
					else
					{
						// Percent heals here use integer math: HPMax 1234 and Value 5.9 give 1234
						// * 5 / 100 = 61.
						target.addHP((target.stat.HPMax * (int)buffinfo.Value / 100), buffinfo.buffID);
					}
				}
				else if (buffinfo.EffectType.Contains("CurHPBubble"))
				{
					// Bubble heals have only a flat form; a Percent bubble heal does nothing per
					// tick.
					if (buffinfo.ValueType != "Percent")
					{
						target.addHP(((int)buffinfo.Value * buffinfo.relationpoint), buffinfo.buffID);
					}
				}
				else if (buffinfo.EffectType.Equals("CurMP"))
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.addMP((int)buffinfo.Value, buffinfo.buffID);
					}
					else
					{
						target.addMP((target.stat.MPMax * (int)buffinfo.Value / 100), buffinfo.buffID);
					}
				}
				else if (buffinfo.EffectType.Contains("CurMPBubble"))
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.addMP(((int)buffinfo.Value * buffinfo.relationpoint), buffinfo.buffID);
					}
				}

				yield return new WaitForSeconds(buffinfo.CheckTime);
			}


		}
		else
		{
			// Ticks are counted by adding CheckTime until the total reaches the lifetime, and the
			// first tick comes at once. Example: lifetime 5 with interval 2 ticks at 0, 2 and 4,
			// three ticks in all.
			while (counttime < realLifetime)
			{
				if (target == null)
				{
					yield break;
				}

				if (stopkey.Equals(buffinfo.EffectType))
				{
					stopkey = string.Empty;
					yield break;
				}

				// True when this client applies the tick itself: outside battle, for the local
				// player's own pawn, or in the bot mode. Otherwise the tick does nothing here.
				bool bNotSync = (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.BATTLE || target == NetClient.GetInstance().myPlayer.pawn || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT);

				if (buffinfo.EffectType.Equals("CurHP") && bNotSync)
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.addHP((int)buffinfo.Value, buffinfo.buffID);
					}
					else
					{
						target.addHP((target.stat.HPMax * (int)buffinfo.Value / 100), buffinfo.buffID);
					}
				}
				else if (buffinfo.EffectType.Contains("CurHPBubble") && bNotSync)
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.addHP(((int)buffinfo.Value * buffinfo.relationpoint), buffinfo.buffID);
					}
				}
				else if (buffinfo.EffectType.Equals("CurMP") && bNotSync)
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.addMP((int)buffinfo.Value, buffinfo.buffID);
					}
					else
					{
						target.addMP((target.stat.MPMax * (int)buffinfo.Value / 100), buffinfo.buffID);
					}
				}
				else if (buffinfo.EffectType.Contains("CurMPBubble") && bNotSync)
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.addMP(((int)buffinfo.Value * buffinfo.relationpoint), buffinfo.buffID);
					}
				}
				else
				{
					if (bNotSync)
					{
						// Dead or IMMORTAL targets take no tick. The damage is reported to the
						// server, which only happens in a matched battle, and is applied locally
						// only outside battle or in the bot mode.
						if (!target.isHpZero() && normaldamage != 0 && target.curState != CALRERO.CHAR_STATE.IMMORTAL)
						{
							netCheckTimeAddEffectAndRemove(target, normaldamage, buffinfo);

							if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.BATTLE || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
							{
								target.takeDamage((int)normaldamage, buffinfo.CasterPawn, false, false, false, true, false, -1, 0);

								if (!target.bNPC)
								{
									target.checkDie();
								}
							}
						}
					}
				}

				counttime += buffinfo.CheckTime;
				yield return new WaitForSeconds(buffinfo.CheckTime);
			}
		}

		// Reached when the loop ends normally, including when the endless loop's condition turns
		// false. The yield break paths skip this cleanup.
		target.BuffController.BuffList.Remove(buffinfo);
		RemoveEffectPrefeb(target, buffinfo);
	}

	/// <summary>
	/// Returns false for the damage and bubble effect types that a simulated passive buff does not apply.
	/// </summary>
	/// <returns><c>true</c>, if the effect is applied; <c>false</c> otherwise.</returns>
	/// <param name="buffinfo">Buffinfo.</param>
	public bool NeedSimPassbuffCheck(stBuffInfo buffinfo)
	{
		if (buffinfo.EffectType.Equals("Bleeding"))
		{
			return false;
		}
		if (buffinfo.EffectType.Equals("Flaming"))
		{
			return false;
		}
		if (buffinfo.EffectType.Equals("BleedingBubble"))
		{
			return false;
		}
		if (buffinfo.EffectType.Equals("Poison"))
		{
			return false;
		}
		if (buffinfo.EffectType.Equals("FlamingBubble"))
		{
			return false;
		}
		if (buffinfo.EffectType.Equals("AddDamage"))
		{
			return false;
		}
		if (buffinfo.EffectType.Equals("AddDamageBubble"))
		{
			return false;
		}
		if (buffinfo.EffectType.Equals("BubbleAdd"))
		{
			return false;
		}
		if (buffinfo.EffectType.Equals("PierceDamage"))
		{
			return false;
		}
		return true;
	}

	// 버프에 의한 트리거 효과 발동
	public void BuffEffectManage(Pawn target, stBuffInfo buffinfo, bool bAdd, int relationpoint = 0, bool bSim = false)
	{
		// Applies (bAdd true) or undoes (bAdd false) one buff's effect on target. Most timed cases
		// change a stat and start RemoveAddedEffect, which calls back here with bAdd false after
		// the lifetime. Instant cases act once and take their entry out of BuffList. Undo paths
		// multiply by the relationpoint argument while add paths use the entry's own
		// relationpoint; the timers pass the stored value back, so the two match. Unknown types do
		// nothing.
		if (bSim && bAdd)
		{
			// Simulated damage and bubble effects skip their switch case at add time and only get
			// the expiry timer from RemoveAddedEffect.
			if (!NeedSimPassbuffCheck(buffinfo))
			{
				// 패시브에 의해 발동되는 하자드류 이펙트
				StartCoroutine(RemoveAddedEffect(target, buffinfo, 0));
				return;
			}
		}

		if (bSim && bAdd)
		{
			// A simulated Projectile does nothing at all.
			if (buffinfo.EffectType.Equals("Projectile"))
			{
				return;
			}
		}

		switch (buffinfo.EffectType)
		{
			case "AttackPower":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						// Percent adds the float value. The flat form truncates to int, and the
						// undo subtracts the same truncated number, so the sums stay even. The AP
						// stat is recalculated in both directions.
						target.AP_Stat.AP_SKILL_BUFF_PER += buffinfo.Value;
					}
					else
					{
						target.AP_Stat.AP_SKILL_BUFF_VALUE += (int)buffinfo.Value;
					}
					target.CalAPStat();
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.AP_Stat.AP_SKILL_BUFF_PER -= buffinfo.Value;
					}
					else
					{
						target.AP_Stat.AP_SKILL_BUFF_VALUE -= (int)buffinfo.Value;
					}
					target.CalAPStat();
				}
				break;

			// These guild cases assign the value rather than add to it, start no timer and have no
			// undo branch.
			case "GuildAttackPower":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						if (target.BuffController.bHaveGuildSKillBuff)
						{
							target.AP_Stat.AP_GUILD_BUFF_PER = (float)buffinfo.Value2;
						}
						else
						{
							target.AP_Stat.AP_GUILD_BUFF_PER = Mathf.Clamp(buffinfo.Value * target.BuffController.nYesterdayAttendenceNum, 0, (float)buffinfo.Value2);
						}
					}
					target.CalAPStat();
				}
				break;

			case "CriticalProtection":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.DP_Stat.CRITICAL_PROTECTION_SKILL_BUFF_PER += (int)buffinfo.Value;
					}
					else
					{
						target.DP_Stat.CRITICAL_PROTECTION_SKILL_BUFF_VALUE += (int)buffinfo.Value;
					}
					target.CalCriticalProtection();
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.DP_Stat.CRITICAL_PROTECTION_SKILL_BUFF_PER -= (int)buffinfo.Value;
					}
					else
					{
						target.DP_Stat.CRITICAL_PROTECTION_SKILL_BUFF_VALUE -= (int)buffinfo.Value;
					}
					target.CalCriticalProtection();
				}
				break;

			case "CriticalProbability":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.AP_Stat.CRITICAL_PROB_SKILL_BUFF_PER += (int)buffinfo.Value;
					}
					else
					{
						target.AP_Stat.CRITICAL_PROB_SKILL_BUFF_VALUE += (int)buffinfo.Value;
					}

					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.AP_Stat.CRITICAL_PROB_SKILL_BUFF_PER -= (int)buffinfo.Value;
					}
					else
					{
						target.AP_Stat.CRITICAL_PROB_SKILL_BUFF_VALUE -= (int)buffinfo.Value;
					}
				}
				break;
			// Bubble form: Value times the entry's relation point. Example: Value 3 with relation
			// point 4 adds 12; the timer passes that same point back, so the undo subtracts 12.
			case "CriticalProbabilityBubble":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.AP_Stat.CRITICAL_PROB_SKILL_BUFF_PER += (int)buffinfo.Value * buffinfo.relationpoint;
					}
					else
					{
						target.AP_Stat.CRITICAL_PROB_SKILL_BUFF_VALUE += (int)buffinfo.Value * buffinfo.relationpoint;
					}
					StartCoroutine(RemoveAddedEffect(target, buffinfo, buffinfo.relationpoint));
				}
				else
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.AP_Stat.CRITICAL_PROB_SKILL_BUFF_PER -= (int)buffinfo.Value * relationpoint;
					}
					else
					{
						target.AP_Stat.CRITICAL_PROB_SKILL_BUFF_VALUE -= (int)buffinfo.Value * relationpoint;
					}
				}
				break;
			case "CriticalRating":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.AP_Stat.CRITICAL_RATING_SKILL_BUFF_PER += (int)buffinfo.Value;
					}
					else
					{
						target.AP_Stat.CRITICAL_RATING_SKILL_BUFF_VALUE += (int)buffinfo.Value;
					}
					target.CalCriticalRating();
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.AP_Stat.CRITICAL_RATING_SKILL_BUFF_PER -= (int)buffinfo.Value;
					}
					else
					{
						target.AP_Stat.CRITICAL_RATING_SKILL_BUFF_VALUE -= (int)buffinfo.Value;
					}
					target.CalCriticalRating();
				}
				break;

			// Bubble form: the value is multiplied by the relation point.
			case "CriticalRatingBuggle":
				{
					if (bAdd)
					{
						if (buffinfo.ValueType == "Percent")
						{
							target.AP_Stat.CRITICAL_RATING_SKILL_BUFF_PER += (int)buffinfo.Value * buffinfo.relationpoint;
						}
						else
						{
							target.AP_Stat.CRITICAL_RATING_SKILL_BUFF_VALUE += (int)buffinfo.Value * buffinfo.relationpoint;
						}
						target.CalCriticalRating();
						StartCoroutine(RemoveAddedEffect(target, buffinfo, buffinfo.relationpoint));
					}
					else
					{
						if (buffinfo.ValueType == "Percent")
						{
							target.AP_Stat.CRITICAL_RATING_SKILL_BUFF_PER -= (int)buffinfo.Value * relationpoint;
						}
						else
						{
							target.AP_Stat.CRITICAL_RATING_SKILL_BUFF_VALUE -= (int)buffinfo.Value * relationpoint;
						}
						target.CalCriticalRating();
					}
				}
				break;

			case "GuildCriticalRating":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						if (target.BuffController.bHaveGuildSKillBuff)
						{
							target.AP_Stat.CRITICAL_RATING_GUILD_BUFF_PER = (float)buffinfo.Value2;
						}
						else
						{
							target.AP_Stat.CRITICAL_RATING_GUILD_BUFF_PER = Mathf.Clamp(buffinfo.Value * target.BuffController.nYesterdayAttendenceNum, 0, (float)buffinfo.Value2);
						}
					}
					target.CalCriticalRating();
				}
				break;

			case "GuildCriticalProb":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						if (target.BuffController.bHaveGuildSKillBuff)
						{
							target.AP_Stat.CRITICAL_PROB_GUILD_BUFF_PER = (int)buffinfo.Value2;
						}
						else
						{
							// The clamped percent is truncated to int here, so 7.5 becomes 7.
							target.AP_Stat.CRITICAL_PROB_GUILD_BUFF_PER = (int)Mathf.Clamp(buffinfo.Value * target.BuffController.nYesterdayAttendenceNum, 0, (float)buffinfo.Value2);
						}
					}
					target.CalCriticalRating();
				}
				break;

			// MoveDebuff is a running sum of all speed buffs on the controller. AutoPC pawns
			// refresh their speed each time it changes.
			case "MoveSpeed":
				if (bAdd)
				{
					target.controller.MoveDebuff += buffinfo.Value;
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
					if (target.gameObject.GetComponent<AutoPC>())
					{
						target.gameObject.GetComponent<AutoPC>().UpdateMoveSpeed();
					}
				}
				else
				{
					target.controller.MoveDebuff -= buffinfo.Value;
					if (target.gameObject.GetComponent<AutoPC>())
					{
						target.gameObject.GetComponent<AutoPC>().UpdateMoveSpeed();

					}
				}
				break;

			//스킬 관련 버프
			case "Cooltime":
			case "SkillAP":
			case "MPValue":
			case "Height":
			case "SephereRadius":
			case "SuperArmorAttack":
			case "SuperArmorDefense":
				{
					// Skill-group buffs become a SkillGroupBUff record on the pawn, with Value as
					// the skill group ID and Value2, truncated to int, as the amount. The timer in
					// RemoveAddedEffectSkillGroup removes the very record that was added; the undo
					// branch builds a record with the same fields and removes that one.
					if (bAdd)
					{
						Pawn.SkillGroupBUff newSGB;
						newSGB = new Pawn.SkillGroupBUff();

						newSGB.buffType = buffinfo.EffectType;
						newSGB.skillgroupID = (int)buffinfo.Value;
						newSGB.value = (int)buffinfo.Value2;
						newSGB.valueType = buffinfo.ValueType;

						target.SkillBuff.Add(newSGB);
						StartCoroutine(RemoveAddedEffectSkillGroup(target, buffinfo, newSGB));
					}
					else
					{
						Pawn.SkillGroupBUff newSGB;
						newSGB = new Pawn.SkillGroupBUff();

						newSGB.buffType = buffinfo.EffectType;
						newSGB.skillgroupID = (int)buffinfo.Value;
						newSGB.value = (int)buffinfo.Value2;
						newSGB.valueType = buffinfo.ValueType;

						target.SkillBuff.Remove(newSGB);
					}

					break;
				}
			// Works like the skill-group cases, except that the amount is multiplied by the
			// relation point and no value type is set. It expires through RemoveAddedEffect, whose
			// undo builds the same record again.
			case "MPValueBubble":
				{
					if (bAdd)
					{
						Pawn.SkillGroupBUff newSGB;
						newSGB = new Pawn.SkillGroupBUff();

						newSGB.buffType = buffinfo.EffectType;
						newSGB.skillgroupID = (int)buffinfo.Value;
						newSGB.value = (int)buffinfo.Value2 * buffinfo.relationpoint;

						target.SkillBuff.Add(newSGB);

						StartCoroutine(RemoveAddedEffect(target, buffinfo, buffinfo.relationpoint));
					}
					else
					{
						Pawn.SkillGroupBUff newSGB;
						newSGB = new Pawn.SkillGroupBUff();

						newSGB.buffType = buffinfo.EffectType;
						newSGB.skillgroupID = (int)buffinfo.Value;
						newSGB.value = (int)buffinfo.Value2 * buffinfo.relationpoint;

						target.SkillBuff.Remove(newSGB);
					}

					break;
				}
			case "RadiusAttackRange":
				if (bAdd)
				{
					target.BUFF_Stat.RADIUS_RANGE_VALUE += buffinfo.Value;
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					target.BUFF_Stat.RADIUS_RANGE_VALUE -= buffinfo.Value;
				}
				break;
			case "MaxHP":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.DP_Stat.HP_SKILL_PER += (int)buffinfo.Value;
					}
					else
					{
						target.DP_Stat.HP_SKILL_VALUE += (int)buffinfo.Value;
					}
					target.CalHPStat(false);
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.DP_Stat.HP_SKILL_PER -= (int)buffinfo.Value;
					}
					else
					{
						target.DP_Stat.HP_SKILL_VALUE -= (int)buffinfo.Value;
					}

					// The undo recalculates HP only while HP is not 0, passing true where the add
					// passes false. The HP bar is refreshed in both directions.
					if (target.stat.HP != 0)
					{
						target.CalHPStat(true);
					}
				}
				if (target.PlayerUi)
				{
					target.PlayerUi.HP.value = target.stat.HP / (float)target.stat.HPMax;
					target.PlayerUi.HPInfo.text = target.stat.HP + " / " + target.stat.HPMax;
				}
				break;
			case "GuildHP":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						if (target.BuffController.bHaveGuildSKillBuff)
						{
							target.DP_Stat.HP_GUILD_PER = (float)buffinfo.Value2;
						}
						else
						{
							target.DP_Stat.HP_GUILD_PER = Mathf.Clamp(buffinfo.Value * target.BuffController.nYesterdayAttendenceNum, 0, (float)buffinfo.Value2);
						}
					}
					target.CalHPStat(false);
					if (target.PlayerUi)
					{
						target.PlayerUi.HP.value = target.stat.HP / (float)target.stat.HPMax;
						target.PlayerUi.HPInfo.text = target.stat.HP + " / " + target.stat.HPMax;
					}
				}
				break;
			case "MaxMP":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.DP_Stat.MP_SKILL_PER += (int)buffinfo.Value;
					}
					else
					{
						target.DP_Stat.MP_SKILL_VALUE += (int)buffinfo.Value;
					}
					target.CalMPStat();
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.DP_Stat.MP_SKILL_PER -= (int)buffinfo.Value;
					}
					else
					{
						target.DP_Stat.MP_SKILL_VALUE -= (int)buffinfo.Value;
					}
					target.CalMPStat();
				}

				if (target.PlayerUi)
				{
					target.PlayerUi.MP.value = target.stat.MP / (float)target.stat.MPMax;
					target.PlayerUi.MPInfo.text = target.stat.MP + " / " + target.stat.MPMax;
				}

				// In these two modes, the MP display is synced too: slot 0 for the pawn that is
				// not a data pawn, slot 1 for the data pawn.
				if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
				{
					if (target.bDataPawn == false)
					{
						ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[0].resetMP(target.stat.MP, target.stat.MPMax);
						ExpeditionMgr.GetInstance().CurMpState(target.stat.MP);
					}
					else
					{
						ExpeditionMgr.GetInstance().battle1vs1PlayerInfo[1].resetMP(target.stat.MP, target.stat.MPMax);
					}
				}

				break;
			// Runs in both directions: damage is dealt once with no pierce, and the entry leaves
			// this manager's list.
			case "AddDamage":
				NeedCalTakeDemage(target, buffinfo, false);
				BuffList.Remove(buffinfo);
				break;
			case "AddDamageBubble":
				// Uses the caster's relation point now, rather than the one stored at add time.
				NeedCalTakeDemage(target, buffinfo, false, buffinfo.CasterPawn.RelationPoint);
				BuffList.Remove(buffinfo);
				break;
			// Adds Value, truncated, to the target's relation point once.
			case "BubbleAdd":
				if (bAdd)
				{
					target.AddRelationPoint((int)buffinfo.Value);
				}
				BuffList.Remove(buffinfo);
				break;
			case "Stun":
				if (bAdd)
				{
					// A resisted stun is removed at once along with its object, so no timer is
					// started for it.
					if (!CheckProtectionCondition(target, "Stun"))
					{
						target.BuffController.BuffList.Remove(buffinfo);
						RemoveEffectPrefeb(target, buffinfo);
						return;
					}

					// A pawn that is already stunned keeps its first stun; the new buff is taken
					// out of the list with no timer started for it.
					if (target.curState == CALRERO.CHAR_STATE.STUN)
					{
						target.BuffController.BuffList.Remove(buffinfo);
						RemoveEffectPrefeb(target, buffinfo);
						return;
					}

					// NPCs drop their current attack; players have their action states cleared.
					if (target.bNPC)
					{
						target.controller.releaseAttack();
						target.RemoveAttackEffect();
					}
					else
					{
						target.GetComponent<PlayerController>().ClearAllState(true, false, false);
					}

					// Putting the rigidbody to sleep stops any motion it still has when the stun
					// begins.
					if (target.gameObject.rigidbody != null)
					{
						target.gameObject.rigidbody.Sleep();
					}

					target.CharacterUI.spawnStateMessage(3);
					target.changePawnState(CALRERO.CHAR_STATE.STUN);
					target.controller.ator.SetBool(Hash_bStun, true);
					target.controller.ator.SetTrigger(Hash_tStun);
					// Stun passes relation point 0, so its wait is the plain lifetime; StunBubble
					// below passes the stored point.
					StartCoroutine(ReleaseContinusEffect(target, buffinfo, 0, bSim));
				}
				else
				{
					// The undo ends the stun early: the object is removed, and the pawn returns to
					// NORMAL only if it is still stunned.
					RemoveEffectPrefeb(target, buffinfo);
					if (target.curState == CALRERO.CHAR_STATE.STUN)
					{
						target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
					}
					target.controller.ator.SetBool(Hash_bStun, false);
				}
				break;
			case "StunBubble":
				if (bAdd)
				{
					if (!CheckProtectionCondition(target, "Stun"))
					{
						target.BuffController.BuffList.Remove(buffinfo);
						RemoveEffectPrefeb(target, buffinfo);
						return;
					}

					if (target.curState == CALRERO.CHAR_STATE.STUN)
					{
						target.BuffController.BuffList.Remove(buffinfo);
						RemoveEffectPrefeb(target, buffinfo);
						return;
					}

					if (target.bNPC)
					{
						target.GetComponent<Controller>().releaseAttack();
						target.RemoveAttackEffect();
					}
					else
					{
						target.GetComponent<PlayerController>().ClearAllState(true, false, false);
					}
					target.changePawnState(CALRERO.CHAR_STATE.STUN);
					target.CharacterUI.spawnStateMessage(3);
					target.controller.ator.SetBool(Hash_bStun, true);
					target.controller.ator.SetTrigger(Hash_tStun);
					StartCoroutine(ReleaseContinusEffect(target, buffinfo, buffinfo.relationpoint, bSim));
				}
				else
				{
					RemoveEffectPrefeb(target, buffinfo);
					if (target.curState == CALRERO.CHAR_STATE.STUN)
					{
						target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
					}
					target.controller.ator.SetBool(Hash_bStun, false);
				}
				break;
			case "Knockback":
				if (bAdd)
				{
					// Knockback pushes the target away from the caster's position, so it needs a
					// caster pawn. Only a knockback that passes the protection roll is applied and
					// taken off the list.
					if (!CheckProtectionCondition(target, "Knockback"))
					{
						return;
					}
					target.GetComponent<HitProc>().KnockBack(buffinfo.CasterPawn.gameObject.transform.position);
					BuffList.Remove(buffinfo);
				}
				break;
			case "Knockup":
				if (bAdd)
				{
					// Knockup has no protection roll.
					target.GetComponent<HitProc>().KnockUp(buffinfo.CasterPawn.gameObject.transform.position);
					BuffList.Remove(buffinfo);
				}
				break;
			case "FaintLifeTime":
				if (bAdd)
				{
					// Stun lifetime bonuses only affect stuns started after they are set, because
					// ReleaseContinusEffect reads them once before it waits.
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.STUN_LIFETIME_VALUE += (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.STUN_LIFETIME_PER += buffinfo.Value;
					}
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.STUN_LIFETIME_VALUE -= (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.STUN_LIFETIME_PER -= buffinfo.Value;
					}
				}
				break;
			case "Invincible":
				if (bAdd)
				{
					// NPCs cannot become invincible this way.
					if (target.bNPC) { return; }
					// If the pawn is already IMMORTAL, the new lifetime is recorded as an
					// extension and the new entry is dropped. The running timer reads the
					// extension when it ends.
					if (target.curState == CALRERO.CHAR_STATE.IMMORTAL)
					{
						target.BuffController.InvincibleAddLifeTime = buffinfo.lifeTime;
						target.BuffController.InvicibleAddTime = System.DateTime.Now;
						target.BuffController.BuffList.Remove(buffinfo);
					}
					else
					{
						target.changePawnState(CALRERO.CHAR_STATE.IMMORTAL);
						StartCoroutine(ReleaseContinusEffect(target, buffinfo, 0, bSim));
					}
				}
				break;
			case "InvincibleBubble":
				if (bAdd)
				{
					if (target.bNPC) { return; }
					if (target.curState == CALRERO.CHAR_STATE.IMMORTAL)
					{
						target.BuffController.InvincibleAddLifeTime = buffinfo.lifeTime;
						target.BuffController.InvicibleAddTime = System.DateTime.Now;
						target.BuffController.BuffList.Remove(buffinfo);
					}
					else
					{
						target.changePawnState(CALRERO.CHAR_STATE.IMMORTAL);
						StartCoroutine(ReleaseContinusEffect(target, buffinfo, buffinfo.relationpoint, bSim));
					}

				}
				break;
			case "StopSkill":
				if (bAdd)
				{
					target.controller.bStopSkill = true;
					StartCoroutine(ReleaseContinusEffect(target, buffinfo, 0, bSim));
				}
				else
				{
					target.controller.bStopSkill = false;
				}
				break;
			case "ElectricShock":
				if (bAdd)
				{
					// Electric shock gets a protection roll here but no check for a shock already
					// in progress.
					if (!CheckProtectionCondition(target, "ElectricShock"))
					{
						return;
					}

					target.changePawnState(CALRERO.CHAR_STATE.ELECTRIC);
					StartCoroutine(ReleaseContinusEffect(target, buffinfo, 0, bSim));
				}
				else
				{
					RemoveEffectPrefeb(target, buffinfo);
					if (target.curState == CALRERO.CHAR_STATE.ELECTRIC)
					{
						target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
					}
				}
				break;
			case "ElectricLifeTime":
				if (bAdd)
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.ELECTRICSHOCK_LIFETIME_VALUE += (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.ELECTRICSHOCK_LIFETIME_PER += buffinfo.Value;
					}
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.ELECTRICSHOCK_LIFETIME_VALUE -= (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.ELECTRICSHOCK_LIFETIME_PER -= buffinfo.Value;
					}
				}
				break;

			case "ElectricShockBubble":
				if (bAdd)
				{
					if (!CheckProtectionCondition(target, "ElectricShock"))
					{
						return;
					}

					target.changePawnState(CALRERO.CHAR_STATE.ELECTRIC);
					StartCoroutine(ReleaseContinusEffect(target, buffinfo, buffinfo.relationpoint, bSim));
				}
				else
				{
					RemoveEffectPrefeb(target, buffinfo);
					if (target.curState == CALRERO.CHAR_STATE.ELECTRIC)
					{
						target.changePawnState(CALRERO.CHAR_STATE.NORMAL);
					}
				}
				break;
			case "Bleeding":
				if (bAdd)
				{
					if (!CheckProtectionCondition(target, "Bleeding"))
					{
						return;
					}
					// Damage over time uses the tick coroutine. The plain forms pass relation
					// point 0; the bubble forms below pass the stored point.
					StartCoroutine(CheckTimeAddEffectAndRemove(target, buffinfo, 0));

				}
				break;
			case "Poison":
				if (bAdd)
				{
					if (!CheckProtectionCondition(target, "Poison"))
					{
						return;
					}
					StartCoroutine(CheckTimeAddEffectAndRemove(target, buffinfo, 0));

				}
				break;
			case "BleedLifeTime":
				if (bAdd)
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.BLEEDING_LIFETIME_VALUE += (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.BLEEDING_LIFETIME_PER += buffinfo.Value;
					}
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.BLEEDING_LIFETIME_VALUE -= (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.BLEEDING_LIFETIME_PER -= buffinfo.Value;
					}
				}
				break;
			case "FlameLifeTime":
				if (bAdd)
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.FLAMING_LIFETIME_VALUE += (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.FLAMING_LIFETIME_PER += buffinfo.Value;
					}
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.FLAMING_LIFETIME_VALUE -= (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.FLAMING_LIFETIME_PER -= buffinfo.Value;
					}
				}
				break;
			case "ToxicLifeTime":
				if (bAdd)
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.POISON_LIFETIME_VALUE += (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.POISON_LIFETIME_PER += buffinfo.Value;
					}
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.POISON_LIFETIME_VALUE -= (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.POISON_LIFETIME_PER -= buffinfo.Value;
					}
				}
				break;
			case "Flaming":
				if (bAdd)
				{
					if (!CheckProtectionCondition(target, "Flaming"))
					{
						return;
					}
					StartCoroutine(CheckTimeAddEffectAndRemove(target, buffinfo, 0));
				}
				break;
			case "BleedingBubble":
				if (bAdd)
				{
					if (!CheckProtectionCondition(target, "Bleeding"))
					{
						return;
					}
					StartCoroutine(CheckTimeAddEffectAndRemove(target, buffinfo, buffinfo.relationpoint));
				}
				break;
			case "FlamingBubble":
				if (bAdd)
				{
					if (!CheckProtectionCondition(target, "Flaming"))
					{
						return;
					}
					StartCoroutine(CheckTimeAddEffectAndRemove(target, buffinfo, buffinfo.relationpoint));
				}
				break;
			case "CurHP":
				if (bAdd)
				{
					// Any nonzero lifetime, including -1, makes CurHP a tick effect. A lifetime of
					// 0 heals once right away (unless simulated) and drops the entry.
					if (buffinfo.lifeTime != 0)
					{
						StartCoroutine(CheckTimeAddEffectAndRemove(target, buffinfo, buffinfo.relationpoint));
					}
					else
					{
						if (!bSim)
						{
							if (buffinfo.ValueType != "Percent")
							{
								target.addHP((int)buffinfo.Value, buffinfo.buffID);
							}
							else
							{
								// The instant percent heal uses float math: HPMax 1234 and Value
								// 5.9 give 72.8, truncated to 72.
								target.addHP((int)((target.stat.HPMax * buffinfo.Value) / 100.0f), buffinfo.buffID);
							}
						}
						BuffList.Remove(buffinfo);
					}
				}
				break;
			case "CurMP":
				if (bAdd)
				{
					if (buffinfo.lifeTime != 0)
					{
						StartCoroutine(CheckTimeAddEffectAndRemove(target, buffinfo, buffinfo.relationpoint));
					}
					else
					{
						if (!bSim)
						{
							if (buffinfo.ValueType != "Percent")
							{
								target.addMP((int)buffinfo.Value, buffinfo.buffID);
							}
							else
							{
								target.addMP((int)((target.stat.MPMax * buffinfo.Value) / 100.0f), buffinfo.buffID);
							}
						}
						BuffList.Remove(buffinfo);
					}
				}
				break;
			case "CurHPBubble":
				if (bAdd)
				{
					if (buffinfo.lifeTime != 0)
					{
						StartCoroutine(CheckTimeAddEffectAndRemove(target, buffinfo, buffinfo.relationpoint));
					}
					else
					{
						if (!bSim)
						{
							if (buffinfo.ValueType != "Percent")
							{
								// The instant bubble heal multiplies by the target's own current
								// relation point, not the caster's stored point.
								target.addHP((int)buffinfo.Value * target.RelationPoint, buffinfo.buffID);
							}
						}
						BuffList.Remove(buffinfo);
					}
				}
				break;
			case "CurMPBubble":
				if (bAdd)
				{
					if (buffinfo.lifeTime != 0)
					{
						StartCoroutine(CheckTimeAddEffectAndRemove(target, buffinfo, buffinfo.relationpoint));
					}
					else
					{
						if (!bSim)
						{
							if (buffinfo.ValueType != "Percent")
							{
								target.addMP((int)buffinfo.Value * target.RelationPoint, buffinfo.buffID);
							}
						}
						BuffList.Remove(buffinfo);
					}
				}
				break;
			// Gold bonuses are plain sums on the buff stats, truncated to int in both forms.
			case "Gold":
				if (bAdd)
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.GOLD_VALUE += (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.GOLD_PER += (int)buffinfo.Value;
					}
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType != "Percent")
					{
						target.BUFF_Stat.GOLD_VALUE -= (int)buffinfo.Value;
					}
					else
					{
						target.BUFF_Stat.GOLD_PER -= (int)buffinfo.Value;
					}
				}
				break;

			case "Projectile":
				if (bAdd)
				{
					// Value picks the action and Value2 is the ID passed on. Value 1 hands Value2
					// to InsertProjectileID and keeps the entry; 3 and 6 spawn a radius object
					// with the flag true; 8 spawns a laser; any other value spawns a radius object
					// with the flag false. The caster's controller is used when the caster is
					// another pawn, otherwise the target's own.
					if (buffinfo.CasterPawn != buffinfo.Target) // 버프 시전자 와 버프 대상자가 다름
					{
						if (buffinfo.Value == 1)
						{
							buffinfo.CasterPawn.gameObject.GetComponent<PlayerController>().InsertProjectileID((int)buffinfo.Value2);
						}
						else if (buffinfo.Value == 3 || buffinfo.Value == 6)
						{
							buffinfo.CasterPawn.gameObject.GetComponent<PlayerController>().RespawnRadiusEffectObj((int)buffinfo.Value2, target, buffinfo.CasterPawn.nUseSoulLevel, true, false, 0, 0, 0);

							target.BuffController.BuffList.Remove(buffinfo);

						}
						else if (buffinfo.Value == 8)
						{
							buffinfo.CasterPawn.gameObject.GetComponent<PlayerController>().RespawnLazerObj((int)buffinfo.Value2, buffinfo.CasterPawn.nUseSoulLevel, false);
							target.BuffController.BuffList.Remove(buffinfo);
						}
						else
						{
							buffinfo.CasterPawn.gameObject.GetComponent<PlayerController>().RespawnRadiusEffectObj((int)buffinfo.Value2, target, buffinfo.CasterPawn.nUseSoulLevel, false, false, 0, 0, 0);
							target.BuffController.BuffList.Remove(buffinfo);
						}
					}
					else
					{
						if (buffinfo.Value == 1)
						{
							target.gameObject.GetComponent<PlayerController>().InsertProjectileID((int)buffinfo.Value2);
						}
						else if (buffinfo.Value == 3 || buffinfo.Value == 6)
						{
							target.gameObject.GetComponent<PlayerController>().RespawnRadiusEffectObj((int)buffinfo.Value2, target, target.nUseSoulLevel, true, false, 0, 0, 0);
							BuffList.Remove(buffinfo);
						}
						else if (buffinfo.Value == 8)
						{
							target.gameObject.GetComponent<PlayerController>().RespawnLazerObj((int)buffinfo.Value2, target.nUseSoulLevel, false);
							target.BuffController.BuffList.Remove(buffinfo);
						}
						else
						{
							target.gameObject.GetComponent<PlayerController>().RespawnRadiusEffectObj((int)buffinfo.Value2, target, target.nUseSoulLevel, false, false, 0, 0, 0);
							BuffList.Remove(buffinfo);
						}
					}

				}
				break;

			// Recorded like a skill-group buff but without a value type, and expired through
			// RemoveAddedEffect.
			case "SwitchOn":
				if (bAdd)
				{
					Pawn.SkillGroupBUff newSGB;
					newSGB = new Pawn.SkillGroupBUff();

					newSGB.buffType = buffinfo.EffectType;
					newSGB.skillgroupID = (int)buffinfo.Value;
					newSGB.value = (int)buffinfo.Value2;

					target.SkillBuff.Add(newSGB);
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					Pawn.SkillGroupBUff newSGB;
					newSGB = new Pawn.SkillGroupBUff();

					newSGB.buffType = buffinfo.EffectType;
					newSGB.skillgroupID = (int)buffinfo.Value;
					newSGB.value = (int)buffinfo.Value2;

					target.SkillBuff.Remove(newSGB);
				}
				break;
			case "AttractRadiusTargets":
				if (bAdd)
				{
					// Instant: Value and Value2 go to the target's PlayerController, and the entry
					// is removed.
					target.gameObject.GetComponent<PlayerController>().AttractRadiusTargets(buffinfo.Value, (float)buffinfo.Value2);
					BuffList.Remove(buffinfo);
				}
				break;
			case "Fever":
				if (bAdd)
				{
					// Fever points depend on CODE: CODE 1 gets half of Value and CODE 2 gets
					// seventy percent, so Value 10 gives 5 or 7. Other codes add nothing but still
					// run CheckFeverMode.
					if (target.CODE == 1)
					{
						target.Fevercount += (int)((50 * buffinfo.Value) / 100);
					}
					else if (target.CODE == 2)
					{
						target.Fevercount += (int)((70 * buffinfo.Value) / 100);
					}

					target.CheckFeverMode();
					BuffList.Remove(buffinfo);
				}
				break;
			case "Root":
				if (bAdd)
				{
					// Players are stopped first. Both players and NPCs lose root motion until the
					// undo turns it back on.
					if (!target.bNPC)
					{
						target.gameObject.GetComponent<PlayerController>().Stop();
						target.controller.AddRootDebuff = true;
						target.controller.ator.applyRootMotion = false;
					}
					else
					{
						target.controller.AddRootDebuff = true;
						target.controller.ator.applyRootMotion = false;
					}
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					target.controller.ator.applyRootMotion = true;
					target.controller.AddRootDebuff = false;
				}
				break;
			case "Immune":
				if (bAdd)
				{
					// Value is the protection kind (1 to 6, see ProtectpointChange) and Value2 is
					// the amount added to it; the undo subtracts the same amount.
					ProtectpointChange(target, (int)buffinfo.Value, (int)buffinfo.Value2, true);
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					ProtectpointChange(target, (int)buffinfo.Value, (int)buffinfo.Value2, false);
				}
				break;
			case "Curse":
				if (bAdd)
				{
					target.controller.AddCurseDebuff = true;
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					target.controller.AddCurseDebuff = false;
				}
				break;
			case "Reflection":
				if (bAdd)
				{
					// Summed on the manager that runs this method, which AddBuffEffect arranges to
					// be the target's.
					fReflectionValue += buffinfo.Value;
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					fReflectionValue -= buffinfo.Value;
				}
				break;
			case "HitEffectChange":
				if (bAdd)
				{
					// The effect prefab name doubles as the name of the replacement hit effect;
					// the undo sets it to empty.
					target.strChangeHitEffectName = buffinfo.EffectPrefeb;
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					target.strChangeHitEffectName = string.Empty;
				}
				break;
			// The defence point is recalculated after both the add and the undo.
			case "DefencePoint":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.DP_Stat.DEFENCE_POINT_SKILL_PER += (int)buffinfo.Value;
					}
					else
					{
						target.DP_Stat.DEFENCE_POINT_SKILL_VALUE += (int)buffinfo.Value;
					}
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					if (buffinfo.ValueType == "Percent")
					{
						target.DP_Stat.DEFENCE_POINT_SKILL_PER -= (int)buffinfo.Value;
					}
					else
					{
						target.DP_Stat.DEFENCE_POINT_SKILL_VALUE -= (int)buffinfo.Value;
					}
				}
				target.CalDefencePoint();
				break;
			case "GuildDefencePoint":
				// Runs the same way for add and remove; the value is set, not added.
				if (buffinfo.ValueType == "Percent")
				{
					if (target.BuffController.bHaveGuildSKillBuff)
					{
						target.DP_Stat.DEFENCE_POINT_GUILD_PER = (int)buffinfo.Value2;
					}
					else
					{
						target.DP_Stat.DEFENCE_POINT_GUILD_PER = (int)Mathf.Clamp(buffinfo.Value * target.BuffController.nYesterdayAttendenceNum, 0, (float)buffinfo.Value2);
					}
				}
				target.CalDefencePoint();
				break;
			case "DefencePower":
				if (bAdd)
				{
					// Changes the defence power stat directly, with no recalculation call;
					// NeedCalTakeDemage reads it as a percent cut.
					target.stat.DEFENCE_POWER += (int)buffinfo.Value;
					StartCoroutine(RemoveAddedEffect(target, buffinfo));
				}
				else
				{
					target.stat.DEFENCE_POWER -= (int)buffinfo.Value;
				}
				break;
			case "Giant":
				if (bAdd)
				{
					// Only NPCs grow, and the scale change goes through AIController.
					if (target.bNPC)
					{
						target.gameObject.GetComponent<AIController>().DelayScaleChange(buffinfo.Value, true);
						StartCoroutine(RemoveAddedEffect(target, buffinfo));
					}
				}
				break;
		}

	}

	/// <summary>
	/// Checks the protection condition.
	/// </summary>
	/// <returns><c>true</c>, if protection condition was checked, <c>false</c> otherwise.</returns>
	/// <param name="target">Target.</param>
	/// <param name="statetype">Statetype.</param>
	private bool CheckProtectionCondition(Pawn target, string statetype)
	{
		// Rolls whether a state effect gets through the target's protection. A protection of 0, or
		// a state with no protection field, always lets it through. Otherwise Random.Range(0, 100)
		// gives 0 to 99, and the effect is resisted when protection is at least the roll. So
		// protection 30 resists on 31 of 100 rolls, and 99 or more always resists.
		int protectpoint;
		switch (statetype)
		{
			case "Stun":
				protectpoint = target.DP_Stat.PROTECT_STUN; break;
			case "ElectricShock":
				protectpoint = target.DP_Stat.PROTECT_ELECTRIC; break;
			case "Bleeding":
				protectpoint = target.DP_Stat.PROTECT_BLEEDING; break;
			case "Knockback":
				protectpoint = target.DP_Stat.PROTECT_KNOCKBACK; break;
			case "Poison":
				protectpoint = target.DP_Stat.PROTECT_POISION; break;
			case "Flaming":
				protectpoint = target.DP_Stat.PROTECT_FLAMING; break;
			default:
				protectpoint = 0; break;
		}

		if (protectpoint == 0)
		{
			return true;
		}

		int randomValue = UnityEngine.Random.Range(0, 100);
		if (protectpoint >= randomValue)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Protectpoints the change.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="strType">String type.</param>
	/// <param name="value">Value.</param>
	private void ProtectpointChange(Pawn target, int strType, int value, bool badd)
	{
		// Adds value to the protection field picked by the kind code, or subtracts it when badd is
		// false. Kinds outside 1 to 6 change nothing.
		if (!badd)
		{
			value *= -1;
		}

		switch (strType)
		{
			case 1:
				target.DP_Stat.PROTECT_STUN += value; break;
			case 2:
				target.DP_Stat.PROTECT_ELECTRIC += value; break;
			case 3:
				target.DP_Stat.PROTECT_BLEEDING += value; break;
			case 4:
				target.DP_Stat.PROTECT_KNOCKBACK += value; break;
			case 5:
				target.DP_Stat.PROTECT_POISION += value; break;
			case 6:
				target.DP_Stat.PROTECT_FLAMING += value; break;
		}
	}

	/// <summary>
	/// Checks the state of the buff by.
	/// </summary>
	/// <param name="state">State.</param>
	/// <param name="attacker">Attacker.</param>
	/// <param name="target">Target.</param>
	/// <param name="buffData">Buff data.</param>
	public void CheckBuffByState(CALRERO.BUFF_APPLY_TYPE state, Pawn attacker, Pawn target, List<string> buffData, bool bREOCheck = false, bool bSim = false)
	{
		// Decides whether one buff row fires for this event and, if so, queues its effect IDs.
		// Columns as read here: 4 chance, 5 buff kind, 8 overlap, 9 condition, 10 qualifier or
		// state name, 11 threshold, plus three slots at 12/13, 14/15 and 16/17, each holding an
		// effect ID and a target kind. buffOwner receives Self effects and counts as the caster;
		// pTarget receives Enemy effects.
		bool bCon = false;
		Pawn buffOwner = attacker;
		Pawn pTarget = target;
		bool bPassive = buffData[5].Equals("Passive"); // 버프의 타입
		bool bPassiveOff = false;
		switch (state)
		{
			// Passive rows whose state no longer matches still fire, but with PassiveOff, which
			// makes AddBuffEffect remove the passive buff instead of adding it.
			case CALRERO.BUFF_APPLY_TYPE.STATE_CHANGE:
				buffOwner = target;
				pTarget = null;
				if (buffData[9].Equals("State"))
				{
					if (target.GetCurrenStateToString().Equals(buffData[10]))
					{
						bCon = true;
					}
					else if (bPassive)
					{
						bCon = true;
						bPassiveOff = true;
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.ATTACK:
				{
					// Every ATTACK check first hands delayed charging buffs to the queue, aimed at
					// the pawn being hit.
					attacker.BuffController.DelayBuffAddCheck(CALRERO.BUFF_APPLY_TYPE.ATTACK, pTarget, buffOwner);
					if (buffData[9].Equals("Attack"))
					{
						bCon = true;
					}
					else if (buffData[9].Equals("AttackState"))
					{
						if (target.GetComponent<BuffEffectManager>().FindSameStateType(buffData[10]))
						{
							bCon = true;
						}
					}
					else if (buffData[9].Equals("AttackCritical"))
					{
						if (target.GetComponent<HitProc>().bCritical)
						{
							bCon = true;
						}
					}
					else if (buffData[9].Equals("AttackGrade"))
					{
						// The NPC grade is column 4 of the NPC row, compared as an integer with
						// the threshold.
						if (target.bNPC)
						{
							if (int.Parse(Data.GetInstance().NPC_Dic[target.CODE][4]) >= int.Parse(buffData[11]))
							{
								bCon = true;
							}
						}
						else
						{ // 대상이 PC인 경우, 대상은 Normal보다 낮은 Grade를 가질수없으므로 무조건 bCon = true
							bCon = true;
						}
					}
					else if (buffData[9].Equals("AttackSkillGroup"))
					{
						// Column 6 of the skill row is compared as text with column 11. A state
						// name in column 10 other than "0" also requires the target to hold a buff
						// of that type.
						if (Data.GetInstance().SKILL_Dic.ContainsKey(attacker.nUseSkillIndex))
						{
							List<string> Skillinfo = Data.GetInstance().SKILL_Dic[attacker.nUseSkillIndex];
							if (Skillinfo[6].Equals(buffData[11]))
							{
								//스킬타입이 같은 경우 조건이 스킬 상태에 달여있는 경우 판단
								if (!buffData[10].Equals("0"))
								{
									if (target.GetComponent<BuffEffectManager>().FindSameStateType(buffData[10]))
									{
										bCon = true;
									}
								}
								else //걸이 없는 패시브
								{
									bCon = true;
								}
							}
						}
					}
					else if (buffData[9].Equals("AttackNum"))
					{
						// Fires only when the current skill has hit exactly the threshold number
						// of targets.
						if (attacker.InUseSkillHitList.Count == int.Parse(buffData[11]))
						{
							bCon = true;
						}
					}
					else if (buffData[9].Equals("AttackHP"))
					{
						if (buffData[10] == "Below")
						{
							// Thresholds are percents of the maximum: HPMax 2000 with threshold 30
							// gives 600, so Below fires at HP 600 or less. Any qualifier other
							// than "Below" means at least.
							if (attacker.stat.HP <= (int)(attacker.stat.HPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
						}
						else
						{
							if (attacker.stat.HP >= (int)(attacker.stat.HPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
						}
					}
					else if (buffData[9].Equals("AttackMP"))
					{
						if (buffData[10] == "Below")
						{
							if (attacker.stat.MP <= (int)(attacker.stat.MPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
						}
						else
						{
							if (attacker.stat.MP >= (int)(attacker.stat.MPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
						}
					}
					else if (buffData[9].Equals("AttackBubble"))
					{
						if (buffData[10] == "Below")
						{
							if (attacker.RelationPoint <= int.Parse(buffData[11]))
							{
								bCon = true;
							}
						}
						else
						{
							if (attacker.RelationPoint >= int.Parse(buffData[11]))
							{
								bCon = true;
							}
						}
					}
					else if (buffData[9].Equals("TargetHP"))
					{
						if (buffData[10] == "Below")
						{
							if (target.stat.HP <= (int)(target.stat.HPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
						}
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.BEATTACKED:
				//스킬적중당했을시에 발동
				if (buffData[9].Equals("BeAttacked"))
				{
					// Fires only on the manager of the pawn that was hit. Owner and target are
					// swapped so that the defender buffs itself and targets the attacker.
					if (target == thisPawn)
					{
						bCon = true;
						buffOwner = target;
						pTarget = attacker;
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.PASSIVE_ATTACK:
				{
					if (buffData[9].Equals("TargetHP"))
					{
						if (buffData[10] == "Below")
						{
							if (target.stat.HP <= (int)(target.stat.HPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
						}
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.PASSIVE_DAMAGED:
				{
					// The damaged pawn owns the buff. A passive whose HP condition no longer holds
					// fires with PassiveOff to take the buff off.
					buffOwner = target;
					pTarget = attacker;
					if (buffData[9].Equals("HP"))
					{
						if (buffData[10] == "Below")
						{
							if (target.stat.HP <= (int)(target.stat.HPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
							else if (bPassive)
							{
								bCon = true;
								bPassiveOff = true;
							}
						}
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.PASSIVE_SKILL_USE:
				{
					buffOwner = target;
					pTarget = attacker;
					if (buffData[9].Equals("MP"))
					{
						if (buffData[10] == "Above")
						{
							if (target.stat.MP >= (int)(target.stat.MPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
							else if (bPassive)
							{
								bCon = true;
								bPassiveOff = true;
							}
						}

					}
					else if (buffData[9].Equals("SkillUse"))
					{
						if (Data.GetInstance().SKILL_Dic.ContainsKey(buffOwner.nUseSkillIndex))
						{
							// A threshold of "0" never matches here, unlike the attack check,
							// where a "0" state means no extra condition.
							if (!buffData[11].Equals("0"))
							{
								List<string> Skillinfo = Data.GetInstance().SKILL_Dic[buffOwner.nUseSkillIndex];
								if (Skillinfo[6].Equals(buffData[11]))
								{
									bCon = true;
								}
							}
						}
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.PASSIVE_NORMAL:
				{
					buffOwner = target;
					pTarget = null;
					// Queues the first slot whose effect type is Cooltime or MPValue and stops
					// there. bCon stays false, so the general step at the end only runs for a
					// "None" condition.
					if (buffData[9].Equals("AttackSkillGroup") || buffData[9].Equals("SkillUse"))
					{
						for (int i = 0; i < 3; i++)
						{
							if (buffData[12 + (i * 2)] != "0")
							{
								if (Data.GetInstance().BUFF_EFFECT_Dic[int.Parse(buffData[12 + (i * 2)])][1].Equals("Cooltime") ||
									Data.GetInstance().BUFF_EFFECT_Dic[int.Parse(buffData[12 + (i * 2)])][1].Equals("MPValue"))
								{
									AddBuffQueue(int.Parse(buffData[12 + (i * 2)]), buffOwner, buffData[8], buffOwner, bPassiveOff, bSim, bREOCheck);
									break;
								}
							}
						}
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.ATTACK_COUNT:
				{
					if (buffData[9].Equals("AttackN"))
					{
						// Compares the hit counter kept by the target's HitProc with the
						// threshold.
						if (((HitProc)target.GetComponent("HitProc")).AttackergroupIndex == int.Parse(buffData[11]))
						{
							bCon = true;
						}
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.SKILL_ATTACK_COUNT:
				{
					buffOwner = target;
					pTarget = null;
					if (buffData[9].Equals("SkillUseN"))
					{
						if (((HitProc)target.GetComponent("HitProc")).AttackergroupIndex == int.Parse(buffData[11]))
						{
							bCon = true;
						}
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.ATTACK_COUNT_CRI:
				{
					if (buffData[9].Equals("AttackCriticalN"))
					{
						if (((HitProc)target.GetComponent("HitProc")).bCritical)
						{
							if (((HitProc)target.GetComponent("HitProc")).AttackergroupIndex == int.Parse(buffData[11]))
							{
								bCon = true;
							}
						}
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.ATTACK_CHARGING:
				{
					if (buffData[9].Equals("AttackCharging"))
					{
						// A matching charge step needs its own chance roll. The first Enemy slot
						// is stored in the delayed list of that pawn's manager and the whole call
						// returns, so this call queues no slot in that case. Otherwise, Self slots
						// set bCon and the final step rolls the chance again. With chance 50, each
						// roll passes 51 times in 100, so both pass about 26 percent of the time.
						if (target.GetComponent<PlayerController>().nCurrentChargingStep == int.Parse(buffData[11]) && CalProbability(int.Parse(buffData[4])))
						{
							for (int i = 0; i < 3; i++)
							{
								if (buffData[12 + (i * 2)] != "0")
								{
									if (buffData[13 + (i * 2)].Equals("Self") || buffData[13 + (i * 2)].Equals("SelfContinuCheck"))
									{
										buffOwner = target;
										bCon = true;
									}
									else if (buffData[13 + (i * 2)].Equals("Enemy"))
									{
										target.BuffController.AddDelayBuffList(int.Parse(buffData[12 + (i * 2)]), pTarget, buffData[8], buffOwner);
										return;
									}
								}
							}
						}
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.DIE:
				{
					// Dying runs the same delayed hand-off as an attack.
					attacker.BuffController.DelayBuffAddCheck(CALRERO.BUFF_APPLY_TYPE.ATTACK, pTarget, buffOwner);
					if (buffData[9].Equals("AttackDie"))
					{
						bCon = true;
					}
				}
				break;
			case CALRERO.BUFF_APPLY_TYPE.SKILL_USE:
				{
					// The skill user owns the buff. UseHP works like AttackHP, but on the user's
					// own HP.
					buffOwner = target;
					if (buffData[9].Equals("SkillUse"))
					{
						bCon = true;
					}
					else if (buffData[9].Equals("UseHP"))
					{
						if (buffData[10] == "Below")
						{
							if (target.stat.HP <= (int)(target.stat.HPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
						}
						else
						{
							if (target.stat.HP >= (int)(target.stat.HPMax * int.Parse(buffData[11]) / 100.0f))
							{
								bCon = true;
							}
						}
					}
				}
				break;
			default:
				break;
		}

		// A "None" condition always fires. Attack-side events make the attacker the owner and
		// other events make the target the owner; no Enemy slot is queued.
		if (buffData[9].Equals("None"))
		{
			if (state == CALRERO.BUFF_APPLY_TYPE.ATTACK || state == CALRERO.BUFF_APPLY_TYPE.PASSIVE_ATTACK || state == CALRERO.BUFF_APPLY_TYPE.ATTACK_COUNT || state == CALRERO.BUFF_APPLY_TYPE.ATTACK_COUNT_CRI || state == CALRERO.BUFF_APPLY_TYPE.ATTACK_CHARGING || state == CALRERO.BUFF_APPLY_TYPE.DIE)
			{
				buffOwner = attacker;
			}
			else
			{
				buffOwner = target;
			}
			pTarget = null;
			bCon = true;
		}

		if (bCon)
		{
			// One chance roll covers all three slots. Self slots carry PassiveOff; Enemy slots
			// never do, and they need a target.
			if (CalProbability(int.Parse(buffData[4])))
			{
				for (int i = 0; i < 3; i++)
				{
					if (buffData[12 + (i * 2)] != "0")
					{
						if (buffData[13 + (i * 2)].Equals("Self") || buffData[13 + (i * 2)].Equals("SelfContinuCheck"))
						{
							AddBuffQueue(int.Parse(buffData[12 + (i * 2)]), buffOwner, buffData[8], buffOwner, bPassiveOff, bSim, bREOCheck);
						}
						else if (buffData[13 + (i * 2)].Equals("Enemy") && pTarget != null)
						{
							AddBuffQueue(int.Parse(buffData[12 + (i * 2)]), pTarget, buffData[8], buffOwner, false, bSim, bREOCheck);
						}
					}
				}
			}
			bCon = false;
		}
	}

	public bool NeedClientProcess(string effecttype)
	{
		// Outside battle, every effect is handled here. In battle, only the listed types are, or
		// everything in the bot mode; AddBuffQueue drops the rest.
		if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.BATTLE)
		{
			return true;
		}

		if (effecttype.Equals("AttackCharging"))
		{
			return true;
		}

		if (effecttype.Equals("MoveSpeed"))
		{
			return true;
		}

		if (effecttype.Equals("MPValue"))
		{
			return true;
		}
		if (effecttype.Equals("MPValueBubble"))
		{
			return true;
		}

		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			return true;
		}
		return false;
	}

	public void AddBuffQueue(int effectID, Pawn target, string Overlap, Pawn casterPawn, bool PassiveOff = false, bool bSim = false, bool bREOCheck = false)
	{
		// In a battle other than the bot mode, only buffs on the local player's own pawn are
		// queued.
		if (IsPvPAndTargetNotMe(target))
		{
			return;
		}

		if (effectID == 0)
		{
			return;
		}


		// Dictionary's indexer throws for an ID that is missing from the table, so this call needs
		// a known ID. AddBuffEffect checks again when the entry is run.
		List<string> BuffInfo = Data.GetInstance().BUFF_EFFECT_Dic[effectID];
		if (NeedClientProcess(BuffInfo[1]) == false)
		{
			return;
		}

		// bREOCheck skips Projectile effects only.
		if (bREOCheck == true)
		{
			if (BuffInfo[1].Equals("Projectile"))
			{
				return;
			}
		}

		// The same Ignore test as in AddBuffEffect, done early so that held buffs never enter the
		// queue. The test is repeated when the entry runs, because the list can change in between.
		if (target.BuffController.FindSameEffectID(effectID) != target.BuffController.BuffList.Count && Overlap == "Ignore" && !PassiveOff)
		{ // 버프 보유중 무시 (패시브가 아닌경우에만 실행시살행)
			return;
		}

		AddbuffInfo info;
		info = new AddbuffInfo();

		info.effectid = effectID;
		info.target = target;
		info.overlap = Overlap;
		info.CasterPawn = casterPawn;
		info.passiveoff = PassiveOff;
		info.bsim = bSim;
		BuffQueue.Enqueue(info);
	}

	private void AddDelayBuffList(int effectID, Pawn target, string Overlap, Pawn CasterPawn, bool PassiveOff = false, bool bSim = false)
	{
		// Stores a request without the table checks of AddBuffQueue; those run when
		// DelayBuffAddCheck passes the request on.
		if (IsPvPAndTargetNotMe(target))
		{
			return;
		}

		AddbuffInfo info;
		info = new AddbuffInfo();

		info.effectid = effectID;
		info.target = target;
		info.overlap = Overlap;
		info.CasterPawn = CasterPawn;
		info.passiveoff = PassiveOff;
		info.bsim = bSim;
		DelayAddBuff.Add(info);
	}

	private void DelayBuffAddCheck(CALRERO.BUFF_APPLY_TYPE state, Pawn enemy, Pawn self)
	{
		// Both callers pass ATTACK. Stored requests are handed to AddBuffQueue aimed at enemy,
		// with self as caster, and taken out of the list with RemoveAt as the loop goes.
		if (DelayAddBuff.Count == 0)
		{
			return;
		}

		for (int i = 0; i < DelayAddBuff.Count; i++)
		{
			if (state == CALRERO.BUFF_APPLY_TYPE.ATTACK)
			{
				AddBuffQueue(DelayAddBuff[i].effectid, enemy, DelayAddBuff[i].overlap, self, DelayAddBuff[i].passiveoff, DelayAddBuff[i].bsim);
				DelayAddBuff.RemoveAt(i);
			}
		}
	}

	private void CheckBuffQueue()
	{
		// Runs at most one queued add per frame, synchronously through AddBuffEffect. While the
		// flag is set and entries wait, frames are counted, and the eleventh such frame clears the
		// flag. An empty queue clears it at once.
		if (!bUsing && BuffQueue.Count != 0)
		{ // 실행중인것이 없고, CheckQueue에 실행해야할 것이 존재하는 경우

			LoopingCount = 0;
			TempBuffinfo = BuffQueue.Dequeue();
			AddBuffEffect(TempBuffinfo.effectid, TempBuffinfo.target, TempBuffinfo.overlap, TempBuffinfo.CasterPawn, TempBuffinfo.passiveoff, TempBuffinfo.bsim);
		}
		else
		{
			bUsing = BuffQueue.Count != 0;
			if (bUsing)
			{
				LoopingCount++;

				if (LoopingCount > 10)
				{ // 실행 중이지만, 오류나서 딜레이가 걸리는 경우
					bUsing = false;
				}
			}
		}
	}

	private bool CalProbability(int probability)
	{
		// Random.Range(0, 100) gives 0 to 99, and the roll passes when probability is at least
		// that number, so probability p passes p + 1 times in 100. A probability of 0 still passes
		// 1 time in 100, and 99 or more always passes.
		int randomvalue = UnityEngine.Random.Range(0, 100);
		if (probability >= randomvalue)
		{
			return true;
		}
		return false;
	}

	private void RemoveEffectPrefeb(Pawn target, stBuffInfo buffinfo, bool bForceRemove = false)
	{
		// Destroys the buff's effect object, which is found by name among the target's children.
		if (buffinfo.CurrentEffect == "None")
		{
			return;
		}

		if (!target)
		{
			return;
		}

		// A Duplicate object is shared, so it stays while another entry with the same ID is
		// listed, unless the removal is forced.
		if (target.BuffController.FindSameEffectID(buffinfo.buffID) != target.BuffController.BuffList.Count && !bForceRemove && buffinfo.Overlap == "Duplicate")
		{
			return;
		}

		Transform Effect;
		// The name check keeps the pawn's own transform from being destroyed.
		Effect = target.transform.Find(buffinfo.CurrentEffect);
		if (Effect && !Effect.name.Equals(target.transform.name))
		{
			DestroyObject(Effect.gameObject);
		}
	}

	public void CheckPassiveBuff(CALRERO.BUFF_APPLY_TYPE type, Pawn attacker, Pawn target, bool bREOCheck = false)
	{
		List<string> Buffinfo;
		int count;
		// Runs every passive ID through CheckBuffByState for this event. The two attacker fever
		// IDs are skipped unless an attacker exists and is in fever time; the two defender IDs are
		// skipped unless the target is in fever time. IDs missing from BUFF_Dic are skipped.
		for (count = 0; count < PassiveEffectID.Count; count++)
		{
			if (PassiveEffectID[count] != 0)
			{
				if (PassiveEffectID[count] == 100000000 || PassiveEffectID[count] == 200000000)
				{ // 피버타임 공격자
					if (attacker == null)
					{
						continue;
					}

					if (attacker.InFeverTime == false)
					{
						continue;
					}
				}
				else if (PassiveEffectID[count] == 100000001 || PassiveEffectID[count] == 200000001)
				{ // 피버타임 수비자
					if (target.InFeverTime == false)
					{
						continue;
					}
				}

				if (Data.GetInstance().BUFF_Dic.ContainsKey(PassiveEffectID[count]))
				{
					Buffinfo = Data.GetInstance().BUFF_Dic[PassiveEffectID[count]];
					CheckBuffByState(type, attacker, target, Buffinfo, bREOCheck);
				}
			}
		}
	}

	public void CheckNetPassiveBuff(int sounID)
	{
		// Reads the soul's row, picks the column for the selected character's class, and runs that
		// passive as PASSIVE_NORMAL on this pawn with bSim true and no attacker.
		if (Data.GetInstance().SOUL_Dic.ContainsKey(sounID))
		{
			List<string> SoulInfo = Data.GetInstance().SOUL_Dic[sounID];
			int nPrimaryBuff = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(GAME.GetInstance().getSelectedCharacterInfo().nClassType);
			if (Data.GetInstance().BUFF_Dic.ContainsKey(int.Parse(SoulInfo[nPrimaryBuff])))
			{
				SoulInfo = Data.GetInstance().BUFF_Dic[int.Parse(SoulInfo[nPrimaryBuff])];
				CheckBuffByState(CALRERO.BUFF_APPLY_TYPE.PASSIVE_NORMAL, null, thisPawn, SoulInfo, false, true);
			}
		}
	}

	public void ClearAllBuffstate()
	{
		// Stops every coroutine first, so no timer undoes a buff after this clear. Each listed
		// buff then loses its object and is undone through BuffEffectManage with its stored
		// relation point. Objects named in AddedBuffNameList that are still children are
		// destroyed, and all lists and the reflection sum are reset.
		StopAllCoroutines();
		for (int i = 0; i < BuffList.Count; i++)
		{
			if (BuffList[i].CurrentEffect != null)
			{
				if (!BuffList[i].CurrentEffect.Equals("None"))
				{
					RemoveEffectPrefeb(thisPawn, BuffList[i], true);
				}
			}
			BuffEffectManage(thisPawn, BuffList[i], false, BuffList[i].relationpoint);
		}

		if (AddedBuffNameList.Count != 0)
		{
			Transform[] ts = gameObject.GetComponentsInChildren<Transform>();
			foreach (Transform child in ts)
			{
				for (int j = 0; j < AddedBuffNameList.Count; j++)
				{
					if (child.gameObject.name == AddedBuffNameList[j])
					{
						DestroyObject(child.gameObject);
					}
				}
			}
		}

		AddedBuffNameList.Clear();
		BuffList.Clear();
		DelayAddBuff.Clear();
		BuffQueue.Clear();

		fReflectionValue = 0;
	}

	private void Update()
	{
		// Drives the buff queue once per frame.
		CheckBuffQueue();
	}

	#region 네트워크 관련 함수들(현재는 PVP Only)
	/// <summary>
	/// Nets the check time add effect and remove.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="normaldamage">Normaldamage.</param>
	/// <param name="buffinfo">Buffinfo.</param>
	private void netCheckTimeAddEffectAndRemove(Pawn target, float normaldamage, stBuffInfo buffinfo)
	{
		// Reports one damage tick to the server in a matched battle outside the bot mode, naming
		// target and caster by entity. In 1 vs 1 style modes, it also lowers the HP kept for the
		// target's player slot, PlayerIndex - 1.
		if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE)
		{
			if (NetClient.GetInstance().bMatching == true)
			{
				if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
				{
					uint entity = NetClient.GetInstance().findEntityByPawn(target);
					NetClient.GetInstance().SendDotDamage(entity, (int)normaldamage, NetClient.GetInstance().findEntityByPawn(buffinfo.CasterPawn), buffinfo.buffID);

					if (GAME.GetInstance().is1VS1Like())
					{
						NetPlayer netPlayer = NetClient.GetInstance().findNetPlayerByPawn(target);
						if (netPlayer != null)
						{
							NetClient.GetInstance().battle1vs1PlayerInfo[netPlayer.PlayerIndex - 1].addHP(-normaldamage);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Nets the need cal damage.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="DefenceLevel">Defence level.</param>
	/// <param name="normaldamage">Normaldamage.</param>
	/// <param name="buffinfo">Buffinfo.</param>
	private void netNeedCalDamage(Pawn target, int DefenceLevel, float normaldamage, stBuffInfo buffinfo)
	{
		// Scales player damage by the PvP constant for the defender's level, raises it to at least
		// 1 and reports it. HP bookkeeping follows: the 1 vs 1 slot in those modes, or a refresh
		// of the player's HP in multi-player modes.
		if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE)
		{
			if (NetClient.GetInstance().bMatching == true)
			{
				if (GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
				{
					if (!target.bNPC)
					{
						normaldamage *= Data.GetInstance().GetPvPConstValue(GAME.GetInstance().playSubMode, DefenceLevel);
					}

					if (normaldamage < 1)
					{
						normaldamage = 1;
					}

					NetClient.GetInstance().SendDotDamage(NetClient.GetInstance().findEntityByPawn(target), (int)normaldamage, NetClient.GetInstance().findEntityByPawn(buffinfo.CasterPawn), buffinfo.buffID);

					if (GAME.GetInstance().is1VS1Like())
					{
						NetPlayer netPlayer = NetClient.GetInstance().findNetPlayerByPawn(target);
						if (netPlayer != null)
						{
							NetClient.GetInstance().battle1vs1PlayerInfo[netPlayer.PlayerIndex - 1].addHP(-normaldamage);
						}
					}
					else if (GAME.GetInstance().isMultiPlayMode())
					{
						NetPlayer netPlayer = NetClient.GetInstance().findNetPlayerByPawn(target);
						if (netPlayer != null)
						{
							NetClient.GetInstance().netPlayerMultiCharHP(netPlayer.Entity);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Determines whether this instance is p vP and target not me.
	/// </summary>
	/// <returns><c>true</c> if this instance is p vP and target not me; otherwise, <c>false</c>.</returns>
	/// <param name="target">Target.</param>
	private bool IsPvPAndTargetNotMe(Pawn target)
	{
		// The bot mode never counts as PvP here. Otherwise, the result is true in battle for any
		// pawn other than the local player's.
		if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
		{
			return false;
		}
		return GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE && target != NetClient.GetInstance().myPlayer.pawn;
	}

	public void AddPVPBuffEffect(int effectID, Pawn target, string Overlap, Pawn casterPawn, int nAdd, float value1, double value2, bool PassiveOff = false)
	{
		// Applies or removes a buff whose values come from the caller: nAdd 1 adds, anything else
		// removes. Lifetime comes from the table, but no tick interval or relation point is set.
		// Removal happens only through a later call with nAdd other than 1, or, for MoveSpeed,
		// through MoveSpeedSelfProcess.
		if (target.curState == CALRERO.CHAR_STATE.DIE)
		{
			return;
		}

		stBuffInfo Buffinfo = new stBuffInfo();
		bool bAdd = true;

		if (!Data.GetInstance().BUFF_EFFECT_Dic.ContainsKey(effectID))
		{
			bUsing = false;
			return; // 버프에 저장되지않은 ID
		}

		List<string> BuffInfo = Data.GetInstance().BUFF_EFFECT_Dic[effectID];



		// Overlap only matters on an add.
		if (target && target.BuffController.FindSameEffectID(effectID) != target.BuffController.BuffList.Count && nAdd == 1)
		{
			if (Overlap == "Ignore")//무시
			{
				if (!PassiveOff)
				{
					bUsing = false;
					return;
				}
			}
			else if (Overlap == "Renewal")//갱신
			{
				if (!BuffInfo[0].Equals("None") && !BuffInfo[0].Equals(string.Empty) && !BuffInfo[0].Equals("0"))
				{
					// 기존 버프를 대체 해줌
					Buffinfo.CurrentEffect = target.BuffController.BuffList[target.BuffController.FindSameEffectID(effectID)].CurrentEffect;
				}

				if (BuffInfo[1].Equals("MoveSpeed"))
				{
					// StopCoroutine by name does not stop a coroutine started with an IEnumerator,
					// as the one in AddPVPBuffState is; the renewal count below makes that old
					// timer end without undoing anything.
					StopCoroutine("MoveSpeedSelfProcess");
					int renewCount;
					MoveSpeedRenewCount.TryGetValue(effectID, out renewCount);
					MoveSpeedRenewCount[effectID] = renewCount + 1;
					// The old speed value is taken off now, because its timer will no longer do
					// it.
					MoveSpeedValueRemove(target.BuffController.BuffList[target.BuffController.FindSameEffectID(effectID)]);
				}
				// For other types, Renewal just reuses the old object name below.
				bAdd = false;

			}
			else if (Overlap == "Duplicate")//중복
			{
				bAdd = false;
			}
		}

		// 버프의 필요정보 셋팅
		Buffinfo.buffID = effectID;
		Buffinfo.Target = target;

		Buffinfo.EffectPrefeb = BuffInfo[0];
		Buffinfo.lifeTime = float.Parse(BuffInfo[3], CultureInfo.InvariantCulture);
		Buffinfo.EffectType = BuffInfo[1];
		Buffinfo.ValueType = BuffInfo[2];
		Buffinfo.Value = value1;
		Buffinfo.Value2 = value2;

		Buffinfo.Overlap = Overlap;
		Buffinfo.CasterPawn = casterPawn;





		bool bGo = false;
		if (nAdd == 1)
		{
			bGo = true;
		}

		if (bGo)
		{
			if (!PassiveOff)
			{
				if (!Buffinfo.EffectPrefeb.Equals("None") && !Buffinfo.EffectPrefeb.Equals(string.Empty) && !Buffinfo.EffectPrefeb.Equals("0"))
				{
					if (bAdd)
					{
						try
						{
							GameObject obj = target.GetEffectObj(Buffinfo.EffectPrefeb);

							obj.transform.name += target.BuffController.effectnamecount;
							target.BuffController.effectnamecount += 1;
							if (target.BuffController.effectnamecount > 100)
							{
								target.BuffController.effectnamecount = 0;
							}

							obj.transform.position = target.transform.position;
							obj.transform.rotation = target.transform.rotation;
							obj.transform.parent = target.transform;
							if (target.bNPC)
							{
								obj.transform.localScale = GetEffectScale(target, Buffinfo.EffectPrefeb);
							}
							Buffinfo.CurrentEffect = obj.transform.name;
							target.BuffController.AddedBuffNameList.Add(Buffinfo.CurrentEffect);
						}
						catch (System.Exception)
						{}
					}
					else
					{
						if (!Buffinfo.Overlap.Equals("Renewal"))
						{
							Buffinfo.CurrentEffect = target.BuffController.BuffList[target.BuffController.FindSameEffectID(effectID)].CurrentEffect;
						}

					}
				}
				else
				{
					Buffinfo.CurrentEffect = "None";
				}
				// Added to the list before AddPVPBuffState runs, whose instant cases remove it
				// again.
				target.BuffController.BuffList.Add(Buffinfo);
				AddPVPBuffState(Buffinfo, bGo); // 버프의 효과를 발동시킨다.
			}
		}
		else
		{
			// MoveSpeed removals are ignored here; MoveSpeedSelfProcess ends the slow on its own
			// timer.
			if (Buffinfo.EffectType == "MoveSpeed")
			{
				return;
			}
			else
			{
				for (int i = 0; i < target.BuffController.BuffList.Count; i++)
				{
					if (target.BuffController.BuffList[i].buffID == Buffinfo.buffID)
					{
						// Removal matches on ID, caster and both values, so the caller must send
						// the same numbers it added with.
						if (target.BuffController.BuffList[i].CasterPawn == Buffinfo.CasterPawn)
						{
							if (target.BuffController.BuffList[i].Value == Buffinfo.Value)
							{
								if (target.BuffController.BuffList[i].Value2 == Buffinfo.Value2)
								{
									Buffinfo.CurrentEffect = target.BuffController.BuffList[i].CurrentEffect;
									target.BuffController.BuffList.RemoveAt(i);
									bool bGo2 = true;
									// A Duplicate object stays while another entry with this ID is
									// still listed.
									if (target.BuffController.FindSameEffectID(effectID) != target.BuffController.BuffList.Count && Overlap == "Duplicate")
									{
										bGo2 = false;
									}

									if (bGo2)
									{
										RemoveEffectPrefeb(target, Buffinfo);
									}
								}
							}
						}
					}
				}
				// The undo runs with the values received, which match the removed entry's.
				AddPVPBuffState(Buffinfo, bGo); // 버프의 효과를 발동시킨다.

			}
		}
	}

	/// <summary>
	/// Moves the s peed self process.
	/// </summary>
	/// <returns>The s peed self process.</returns>
	/// <param name="buffinfo">Buffinfo.</param>
	private IEnumerator MoveSpeedSelfProcess(stBuffInfo buffinfo)
	{
		// Expiry of a PvP MoveSpeed buff. The renewal count is read before and after the wait. If
		// it changed, a renewal has already taken this value off, so the timer ends without
		// touching anything. Example: started at count 0 and renewed once, the count is 1 at the
		// end, and nothing is undone.
		int startCount;
		MoveSpeedRenewCount.TryGetValue(buffinfo.buffID, out startCount);
		yield return new WaitForSeconds(buffinfo.lifeTime);
		int currentCount;
		MoveSpeedRenewCount.TryGetValue(buffinfo.buffID, out currentCount);
		if (currentCount != startCount)
		{
			yield break;
		}
		int i = 0;
		// Removes listed entries with the same ID, caster and values, along with their objects,
		// then subtracts the speed once.
		while (i < thisPawn.BuffController.BuffList.Count)
		{
			if (thisPawn.BuffController.BuffList[i].buffID == buffinfo.buffID)
			{
				if (thisPawn.BuffController.BuffList[i].CasterPawn == buffinfo.CasterPawn)
				{
					if (thisPawn.BuffController.BuffList[i].Value == buffinfo.Value)
					{
						if (thisPawn.BuffController.BuffList[i].Value2 == buffinfo.Value2)
						{
							RemoveEffectPrefeb(thisPawn, thisPawn.BuffController.BuffList[i]);
							thisPawn.BuffController.BuffList.RemoveAt(i);
						}
					}
				}
			}
			i++;
		}
		BuffList.Remove(buffinfo);
		thisPawn.controller.MoveDebuff -= buffinfo.Value;
		if (thisPawn.gameObject.GetComponent<AutoPC>())
		{
			thisPawn.gameObject.GetComponent<AutoPC>().UpdateMoveSpeed();
		}
	}

	/// <summary>
	/// Moves the speed value remove.
	/// </summary>
	/// <param name="buffinfo">Buffinfo.</param>
	private void MoveSpeedValueRemove(stBuffInfo buffinfo)
	{
		// Takes the first equal entry off this manager's list and subtracts its speed value right
		// away.
		BuffList.Remove(buffinfo);
		thisPawn.controller.MoveDebuff -= buffinfo.Value;
		if (thisPawn.gameObject.GetComponent<AutoPC>())
		{
			thisPawn.gameObject.GetComponent<AutoPC>().UpdateMoveSpeed();
		}
	}

	/// <summary>
	/// Adds the pVP buff state.
	/// </summary>
	/// <param name="buffinfo">Buffinfo.</param>
	/// <param name="bAdd">If set to <c>true</c> b add .</param>
	public void AddPVPBuffState(stBuffInfo buffinfo, bool bAdd)
	{
		// Applies or undoes a PvP buff on thisPawn, whatever Target the entry names. The undo is
		// skipped for a dead pawn, and undo branches also remove the entry from the list by value.
		if (!bAdd && thisPawn.curState == CALRERO.CHAR_STATE.DIE)
		{
			return;
		}

		switch (buffinfo.EffectType)
		{
			case "MoveSpeed":
				if (bAdd)
				{
					StartCoroutine(MoveSpeedSelfProcess(buffinfo));
					thisPawn.controller.MoveDebuff += buffinfo.Value;
					if (thisPawn.gameObject.GetComponent<AutoPC>())
					{
						thisPawn.gameObject.GetComponent<AutoPC>().UpdateMoveSpeed();
					}
				}
				else
				{
					BuffList.Remove(buffinfo);
					thisPawn.controller.MoveDebuff -= buffinfo.Value;
					if (thisPawn.gameObject.GetComponent<AutoPC>())
					{
						thisPawn.gameObject.GetComponent<AutoPC>().UpdateMoveSpeed();
					}
				}
				break;
			case "RadiusAttackRange":
				if (bAdd)
				{
					thisPawn.BUFF_Stat.RADIUS_RANGE_VALUE += buffinfo.Value;
				}
				else
				{
					BuffList.Remove(buffinfo);
					thisPawn.BUFF_Stat.RADIUS_RANGE_VALUE -= buffinfo.Value;
				}
				break;
			// MaxHP changes nothing in PvP.
			case "MaxHP":
				break;
			case "GuildHP":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						if (thisPawn.BuffController.bHaveGuildSKillBuff)
						{
							thisPawn.DP_Stat.HP_GUILD_PER = (float)buffinfo.Value2;
						}
						else
						{
							thisPawn.DP_Stat.HP_GUILD_PER = Mathf.Clamp(buffinfo.Value * thisPawn.BuffController.nYesterdayAttendenceNum, 0, (float)buffinfo.Value2);
						}
					}
					thisPawn.CalHPStat(false);
					if (thisPawn.PlayerUi)
					{
						thisPawn.PlayerUi.HP.value = thisPawn.stat.HP / (float)thisPawn.stat.HPMax;
						thisPawn.PlayerUi.HPInfo.text = thisPawn.stat.HP + " / " + thisPawn.stat.HPMax;
					}
				}
				break;
			case "MaxMP":
				if (bAdd)
				{
					if (buffinfo.ValueType == "Percent")
					{
						thisPawn.DP_Stat.MP_SKILL_PER += (int)buffinfo.Value;
					}
					else
					{
						thisPawn.DP_Stat.MP_SKILL_VALUE += (int)buffinfo.Value;
					}
					thisPawn.CalMPStat();
				}
				else
				{
					if (buffinfo.ValueType == "Percent")
					{
						thisPawn.DP_Stat.MP_SKILL_PER -= (int)buffinfo.Value;
					}
					else
					{
						thisPawn.DP_Stat.MP_SKILL_VALUE -= (int)buffinfo.Value;
					}
					thisPawn.CalMPStat();
				}

				if (thisPawn.PlayerUi)
				{
					thisPawn.PlayerUi.MP.value = thisPawn.stat.MP / (float)thisPawn.stat.MPMax;
					thisPawn.PlayerUi.MPInfo.text = thisPawn.stat.MP + " / " + thisPawn.stat.MPMax;
				}
				break;
			case "BubbleAdd":
				if (bAdd)
				{
					thisPawn.AddRelationPoint((int)buffinfo.Value);
					BuffList.Remove(buffinfo);
				}
				break;
			case "Stun":
			case "StunBubble":
				if (bAdd)
				{
					if (!CheckProtectionCondition(thisPawn, "Stun"))
					{
						return;
					}

					// Besides the protection roll, stuns are refused while the pawn is being
					// knocked back or up, and also while it is already stunned.
					if (thisPawn.curState == CALRERO.CHAR_STATE.KNOCK_BACK || thisPawn.curState == CALRERO.CHAR_STATE.KNOCK_UP)
					{
						return;
					}

					if (thisPawn.curState == CALRERO.CHAR_STATE.STUN)
					{
						return;
					}

					if (thisPawn.bNPC)
					{
						thisPawn.controller.releaseAttack();
						thisPawn.RemoveAttackEffect();
					}
					else
					{
						thisPawn.GetComponent<PlayerController>().ClearAllState(true, false, false);
					}

					if (thisPawn.gameObject.rigidbody != null)
					{
						thisPawn.gameObject.rigidbody.Sleep();
					}
					thisPawn.CharacterUI.spawnStateMessage(3);
					thisPawn.changePawnState(CALRERO.CHAR_STATE.STUN);
					thisPawn.controller.ator.SetBool(Hash_bStun, true);
					thisPawn.controller.ator.SetTrigger(Hash_tStun);
				}
				else
				{
					BuffList.Remove(buffinfo);
					if (thisPawn.curState == CALRERO.CHAR_STATE.STUN)
					{
						thisPawn.changePawnState(CALRERO.CHAR_STATE.NORMAL);
					}
					thisPawn.controller.ator.SetBool(Hash_bStun, false);
				}
				break;
			case "Knockup":
				if (bAdd)
				{
					if (!thisPawn.bNPC)
					{
						// Players have their states cleared before the knockup, with all three
						// flags false.
						thisPawn.GetComponent<PlayerController>().ClearAllState(false, false, false);
					}
					thisPawn.GetComponent<HitProc>().KnockUp(buffinfo.CasterPawn.gameObject.transform.position);
					BuffList.Remove(buffinfo);
				}
				break;
			case "FaintLifeTime":
				if (bAdd)
				{
					if (buffinfo.ValueType != "Percent")
					{
						thisPawn.BUFF_Stat.STUN_LIFETIME_VALUE += (int)buffinfo.Value;
					}
					else
					{
						thisPawn.BUFF_Stat.STUN_LIFETIME_PER += (int)buffinfo.Value;
					}
				}
				else
				{
					BuffList.Remove(buffinfo);
					if (buffinfo.ValueType != "Percent")
					{
						thisPawn.BUFF_Stat.STUN_LIFETIME_VALUE -= (int)buffinfo.Value;
					}
					else
					{
						thisPawn.BUFF_Stat.STUN_LIFETIME_PER -= (int)buffinfo.Value;
					}
				}
				break;
			case "Invincible":
			case "InvincibleBubble":
				if (bAdd)
				{
					if (thisPawn.bNPC) { return; }
					thisPawn.changePawnState(CALRERO.CHAR_STATE.IMMORTAL);
				}
				else
				{
					BuffList.Remove(buffinfo);
					thisPawn.changePawnState(CALRERO.CHAR_STATE.NORMAL);
				}
				break;
			case "StopSkill":
				if (bAdd)
				{
					thisPawn.controller.bStopSkill = true;
				}
				else
				{
					BuffList.Remove(buffinfo);
					thisPawn.controller.bStopSkill = false;
				}
				break;
			case "ElectricShock":
			case "ElectricShockBubble":
				if (bAdd)
				{
					if (!CheckProtectionCondition(thisPawn, "ElectricShock"))
					{
						return;
					}

					if (thisPawn.curState == CALRERO.CHAR_STATE.KNOCK_BACK || thisPawn.curState == CALRERO.CHAR_STATE.KNOCK_UP)
					{
						return;
					}

					thisPawn.changePawnState(CALRERO.CHAR_STATE.ELECTRIC);
				}
				else
				{
					BuffList.Remove(buffinfo);
					RemoveEffectPrefeb(thisPawn, buffinfo);
					if (thisPawn.curState == CALRERO.CHAR_STATE.ELECTRIC)
					{
						thisPawn.changePawnState(CALRERO.CHAR_STATE.NORMAL);
					}
				}
				break;
			case "Projectile":
				if (bAdd)
				{
					if (buffinfo.CasterPawn != buffinfo.Target) // 버프 시전자 와 버프 대상자가 다름
					{
						if (buffinfo.Value == 1)
						{
							buffinfo.CasterPawn.gameObject.GetComponent<PlayerController>().InsertProjectileID((int)buffinfo.Value2);
						}
						else if (buffinfo.Value == 3 || buffinfo.Value == 6)
						{
							buffinfo.CasterPawn.gameObject.GetComponent<PlayerController>().RespawnRadiusEffectObj((int)buffinfo.Value2, thisPawn, buffinfo.CasterPawn.nUseSoulLevel, true, false, 0, 0, 0);

							thisPawn.BuffController.BuffList.Remove(buffinfo);

						}
						else if (buffinfo.Value == 8)
						{
							buffinfo.CasterPawn.gameObject.GetComponent<PlayerController>().RespawnLazerObj((int)buffinfo.Value2, buffinfo.CasterPawn.nUseSoulLevel, false);
							thisPawn.BuffController.BuffList.Remove(buffinfo);
						}
						else
						{
							buffinfo.CasterPawn.gameObject.GetComponent<PlayerController>().RespawnRadiusEffectObj((int)buffinfo.Value2, thisPawn, buffinfo.CasterPawn.nUseSoulLevel, false, false, 0, 0, 0);
							thisPawn.BuffController.BuffList.Remove(buffinfo);
						}
					}
					else
					{
						if (buffinfo.Value == 1)
						{
							thisPawn.gameObject.GetComponent<PlayerController>().InsertProjectileID((int)buffinfo.Value2);
						}
						else if (buffinfo.Value == 3 || buffinfo.Value == 6)
						{
							thisPawn.gameObject.GetComponent<PlayerController>().RespawnRadiusEffectObj((int)buffinfo.Value2, thisPawn, thisPawn.nUseSoulLevel, true, false, 0, 0, 0);
							BuffList.Remove(buffinfo);
						}
						else if (buffinfo.Value == 8)
						{
							thisPawn.gameObject.GetComponent<PlayerController>().RespawnLazerObj((int)buffinfo.Value2, thisPawn.nUseSoulLevel, false);
							thisPawn.BuffController.BuffList.Remove(buffinfo);
						}
						else
						{
							thisPawn.gameObject.GetComponent<PlayerController>().RespawnRadiusEffectObj((int)buffinfo.Value2, thisPawn, thisPawn.nUseSoulLevel, false, false, 0, 0, 0);
							BuffList.Remove(buffinfo);
						}
					}

				}
				break;
			case "Fever":
				if (bAdd)
				{
					if (thisPawn.CODE == 1)
					{
						thisPawn.Fevercount += (int)((50 * buffinfo.Value) / 100);
					}
					else if (thisPawn.CODE == 2)
					{
						thisPawn.Fevercount += (int)((70 * buffinfo.Value) / 100);
					}

					thisPawn.CheckFeverMode();
					BuffList.Remove(buffinfo);
				}
				break;
			case "Root":
				if (bAdd)
				{
					if (!thisPawn.bNPC)
					{
						thisPawn.gameObject.GetComponent<PlayerController>().Stop();
					}
					thisPawn.controller.AddRootDebuff = true;
					thisPawn.controller.ator.applyRootMotion = false;
				}
				else
				{
					BuffList.Remove(buffinfo);
					thisPawn.controller.ator.applyRootMotion = true;
					thisPawn.controller.AddRootDebuff = false;
				}
				break;
			case "Curse":
				if (bAdd)
				{
					thisPawn.controller.AddCurseDebuff = true;
				}
				else
				{
					BuffList.Remove(buffinfo);
					thisPawn.controller.AddCurseDebuff = false;
				}
				break;
			case "HitEffectChange":
				if (bAdd)
				{
					thisPawn.strChangeHitEffectName = buffinfo.EffectPrefeb;
				}
				else
				{
					BuffList.Remove(buffinfo);
					thisPawn.strChangeHitEffectName = string.Empty;
				}
				break;
		}


	}
	#endregion
}
