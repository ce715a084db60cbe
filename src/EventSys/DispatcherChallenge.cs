/*
 * Runs the challenge popup's UI events: Awake binds fifteen event names to handlers, and OnDestroy
 * unbinds the same fifteen names. Start plays the Serious music track. Most handlers pass their
 * event's data to Info.pgChallenge, and only when that page exists. Starting a challenge first
 * checks the selected party in Info.jAccountInfo against the page's grade limit, dead units and
 * cleared stages, and only then sends DunChallengeStart_REQ. Party edits read the shared
 * Info._selectedUnitUID and Info.m_byteSelectedParty.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using SceneSys;

using JNetSys;

namespace EventSys
{
	public class DispatcherChallenge : DispatcherPopup
	{
		public DispatcherChallenge()
		{
		}

		protected override void Awake()
		{
			base.Awake();
			// The names bound here must match the names unbound in OnDestroy. A name added to only
			// one of the two lists either stays bound after the popup is gone or is never bound.
			_init();
		}

		protected override void Start()
		{
			base.Start();
			ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Serious);
		}

		private void _init()
		{
			// challenge 이전, 다음 스테이지 이벤트 --------------------------------------//
			EventKey.RegisterRunable("prev_stage", EventPrevStage);
			EventKey.RegisterRunable("next_stage", EventNextStage);

			EventKey.RegisterRunable("show_unit_inven", EventShowUnitInven);
			EventKey.RegisterRunable("lineup_slot_clicked", EventLineUpSlotClicked);
			EventKey.RegisterRunable("inven_slot_clicked", EventInvenSlotClicked);
			EventKey.RegisterRunable("unit_change_leader", EventUnitChangeLeader);
			EventKey.RegisterRunable("start_challenge", EventStartChallenge);
			EventKey.RegisterRunable("start_challenge_confirm", EventStartChallengeConfirm);

			EventKey.RegisterRunable("get_reward", EventGetReward);
			EventKey.RegisterRunable("challenge_reward_skip_showing", EventChallengeRewardSkipShowing);

			EventKey.RegisterRunable("select_grade", EventSelectGrade);
			EventKey.RegisterRunable("change_grade", EventChangeGrade);

			EventKey.RegisterRunable("unit_change_party", EventUnitChangeParty);
			EventKey.RegisterRunable("toggle_show_skill_charge", EventToggleShowSkillCharge);
			EventKey.RegisterRunable("open_help_challenge", EventOpenHelpChallenge);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			EventKey.UnregisterRunable("prev_stage");
			EventKey.UnregisterRunable("next_stage");

			EventKey.UnregisterRunable("show_unit_inven");
			EventKey.UnregisterRunable("lineup_slot_clicked");
			EventKey.UnregisterRunable("inven_slot_clicked");
			EventKey.UnregisterRunable("unit_change_leader");
			EventKey.UnregisterRunable("start_challenge");
			EventKey.UnregisterRunable("start_challenge_confirm");

			EventKey.UnregisterRunable("get_reward");
			EventKey.UnregisterRunable("challenge_reward_skip_showing");

			EventKey.UnregisterRunable("select_grade");
			EventKey.UnregisterRunable("change_grade");

			EventKey.UnregisterRunable("unit_change_party");
			EventKey.UnregisterRunable("toggle_show_skill_charge");
			EventKey.UnregisterRunable("open_help_challenge");
		}

		private void EventPrevStage(Transform transUnit, EventKey key)
		{
			if (Info.pgChallenge != null)
			{
				// Both stage events share MoveScroll: true scrolls back to the previous stage and
				// false scrolls on to the next.
				Info.pgChallenge.MoveScroll(true);
			}
		}

		private void EventNextStage(Transform transUnit, EventKey key)
		{
			if (Info.pgChallenge != null)
			{
				Info.pgChallenge.MoveScroll(false);
			}
		}

		private void EventShowUnitInven(Transform transUnit, EventKey key)
		{
			if (Info.pgChallenge != null)
			{
				bool bState = false;
				// Only the exact string "true" shows the inventory. Any other first command, such
				// as "True" or "1", hides it.
				if (key.cmds[0] == "true")
				{
					bState = true;
				}
				Info.pgChallenge.ShowUnitInven(bState);
			}
		}

		private void EventLineUpSlotClicked(Transform transUnit, EventKey key)
		{
			if (Info.pgChallenge != null)
			{
				// The first value is passed as a byte slot index into the lineup.
				Info.pgChallenge.LineUpUnitSlotClick((byte)key.values[0]);
			}
		}

		private void EventInvenSlotClicked(Transform transUnit, EventKey key)
		{
			// With no values there is no unit uid to select, so the click is ignored.
			if ((null == key.values) || (0 >= key.values.Length))
				return;
			if (Info.pgChallenge != null)
			{
				Info.pgChallenge.SelectedUnit((int)key.values[0]); // units 인벤토리에서 선택된 unit의 uid를 넘기는 이벤트 처리
			}
		}

		private void EventUnitChangeLeader(Transform transUnit, EventKey key)
		{
			if (Info.pgChallenge != null)
			{
				// A leader change is only accepted while the unit inventory is shown. Otherwise
				// the event does nothing.
				if (false == Info.pgChallenge.m_bShowUnitInven)
				{
					return;
				}
				Info.pgChallenge.ChangeState(FramePartySlot.EState.eChangeLeader);
			}
		}

		/// <summary>
		/// The checks run in a fixed order, and each failure shows a message and stops: the party
		/// exists, the party is not empty, every unit meets the grade limit, no lineup unit is
		/// dead, and the stage is not already cleared. Example: a full 5-unit lineup that passes
		/// every check sends the request at once, while a 3-unit lineup asks for confirmation
		/// first.
		/// </summary>
		private void EventStartChallenge(Transform transUnit, EventKey key)
		{
			// TryGetValue replaces this empty dictionary through its out argument.
			Dictionary<System.Int64, JClass.JUnitDequeInfo> dicParty = new Dictionary<System.Int64,JClass.JUnitDequeInfo>();
			if (false == Info.jAccountInfo.m_dictDequeUnit.TryGetValue(Info.m_byteSelectedParty, out dicParty))
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0241")); // 선택된 라인업이 없습니다.
				return;
			}
			if (0 >= dicParty.Count)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0242")); // 선택된 라인업에 유닛이 없습니다.
				return;
			}
			if (Info.pgChallenge != null)
			{
				foreach (KeyValuePair<System.Int64, JClass.JUnitDequeInfo> pair in dicParty)
				{
					JClass.JUnitInfo jUnitInfo;
					// A unit with no account info or no dictionary entry is skipped and never
					// fails the grade check.
					if (false == Info.UnitGetInfo(pair.Key, out jUnitInfo))
					{
						continue;
					}
					JDict.JDictUnitInfo jUDict = JData.GetUnitInfo((short)jUnitInfo.m_sUnitID);
					if (null == jUDict)
					{
						continue;
					}
					// The first unit under the limit stops the start. Example: with m_limitGrade
					// 4, a grade-3 unit shows the message filled with "4".
					if (jUDict.m_byGrade < Info.pgChallenge.m_limitGrade)
					{
						SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0942", Info.pgChallenge.m_limitGrade.ToString()));
						return;
					}
				}

				if (Info.pgChallenge.CheckLineUpUnitDie())
				{
					SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_DUN_CHALL_HP_ZERO"));
					return;
				}

				short sDunID = -1;
				sDunID = Info.pgChallenge.FindDunID(Info.pgChallenge.m_nMoveStage);

				if (Info.pgChallenge.IsFinishChallenge(sDunID))
				{
					SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0945")); // 이미 클리어한 단계입니다.
					return;
				}
			}
			// This runs even when pgChallenge is null, in which case the grade, death and
			// cleared-stage checks were all skipped. A yes answer fires start_challenge_confirm.
			if (5 > Info.UnitLineupCnt())
			{
				SceneSys.JPage.obj.MsgBoxYesorNo(Strings.GetSTR("UI0944"), "start_challenge_confirm");
				return;
			}
			JNetSys.JNetClient.Obj.DunChallengeStart_REQ();
		}

		private void EventStartChallengeConfirm(Transform transUnit, EventKey key)
		{
			// Reached through the confirmation box, so it sends the start request again without
			// repeating the checks.
			JNetSys.JNetClient.Obj.DunChallengeStart_REQ();

		}

		private void EventGetReward(Transform transUnit, EventKey key)
		{
			// -1 marks that no dungeon was found. If it is still -1 here, which includes the case
			// of no challenge page, no reward request is sent.
			short sDunID = -1;
			if (Info.pgChallenge != null)
			{
				sDunID = Info.pgChallenge.FindDunID((int)key.values[0]);

				if (Info.pgChallenge.IsGetReward(sDunID))
				{
					SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0941")); // 이미 보상을 받은 단계입니다.
					return;
				}
			}
			if (sDunID != -1)
			{
				JNetSys.JNetClient.Obj.DunChallengeGetReward_REQ(sDunID);
			}
		}

		private void EventChallengeRewardSkipShowing(Transform transUnit, EventKey key)
		{
			if (Info.puChallengeReward != null)
			{
				Info.puChallengeReward.SkipShowing();
			}
		}

		private void EventSelectGrade(Transform transUnit, EventKey key)
		{
			// Values of 7 or more are refused with a message. Example: 6 refreshes the grade
			// popup, and 7 shows the message.
			if ((int)key.values[0] >= 7)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_DUN_CHALL_LV_NOT"));  // 더 이상 상승되지 않습니다.
				return;
			}

			if( Info.puChallengeGrade != null )
			{
				Info.puChallengeGrade.RefreshSelectCurGrade( (byte)key.values[0] );
			}
		}

		private void EventChangeGrade(Transform transUnit, EventKey key)
		{
			if ((int)key.values[0] >= 7)
			{
				SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("eFRET_DUN_CHALL_LV_NOT"));  // 더 이상 상승되지 않습니다.
				return;
			}

			// Uses the same 7 bound as select_grade, then sends the chosen grade to the server as
			// a byte.
			JNetSys.JNetClient.Obj.DunChallengeLvSelect_REQ((byte)key.values[0]);
		}

		private void EventUnitChangeParty(Transform transUnit, EventKey key)
		{
			// "in" closes the popup and puts the party slots into change-party mode. "out" refuses
			// to remove the leader and otherwise asks the server to delete the selected unit from
			// the selected party. Any other command does nothing.
			switch (key.cmds[0])
			{
				case "in":
					{
						SceneSys.JPage.obj.ClosePopup();
						if (Info.pgChallenge != null)
						{
							Info.pgChallenge.ChangeState(FramePartySlot.EState.eChangeParty);
						}
					}
					break;
				case "out":
					{
						if (Info.IsLeader(Info._selectedUnitUID, Info.m_byteSelectedParty))
						{
							SceneSys.JPage.obj.MsgBoxConfirm(Strings.GetSTR("UI0122")); // 리더는 배치를 제외 할 수 없습니다.
							return;
						}
						SceneSys.JPage.obj.ClosePopup();
						JNetSys.JNetClient.Obj.UnitDequeDelete_REQ(Info._selectedUnitUID, Info.m_byteSelectedParty);
					}
					break;
			}
		}

		private void EventToggleShowSkillCharge(Transform transUnit, EventKey key)
		{
			if (Info.pgChallenge != null)
			{
				// Reads the current flag and passes its inverse, so each event flips the
				// skill-charge display.
				bool bShow = Info.pgChallenge.m_bShowSkill;
				Info.pgChallenge.ToggleSkillCharge(!bShow);
			}
		}

		private void EventOpenHelpChallenge(Transform transUnit, EventKey key)
		{
			SceneSys.JPage.obj.OpenPopup("PopupHelpsChallenge");
		}
	}
}
