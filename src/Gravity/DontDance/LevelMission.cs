/*
 * Tracks a mission with two thresholds, each tested against a counter held in the shared
 * IMissionMessage: maxTargetValue for Completed and CurrentTargetValue for CurrentLevelCompleted.
 * ReceiveEvent folds matching KPI events into that counter, a caller such as
 * ObjectiveManager.PostEvent reads the two checks, and then calls OnCurrentComplete or OnComplete.
 * Each of those marks the message Completed and raises its own event. MissionID, State and
 * CurrentValue pass straight through to the message.
 */
using System;
using System.Reflection;

namespace Gravity.DontDance
{
	public class LevelMission : ILevelObjective
	{
		protected readonly static ILogger logger = new UnityLogger (MethodInfo.GetCurrentMethod ().DeclaringType);

		private IMissionMessage message;

		/// <summary>
		/// Only events of this KPI type are counted; ReceiveEvent ignores all others.
		/// </summary>
		private KPIType type;
		private KPIValueOperation valueOperation;
		private KPICompleteFunction completeFunction;
		/// <summary>
		/// Threshold for Completed; CurrentTargetValue is the threshold for CurrentLevelCompleted
		/// and, being public, can be changed from outside between checks.
		/// </summary>
		private long maxTargetValue;
		public long CurrentTargetValue;

		public int MissionID {
			get{ return this.message.MissionID; }
			set{ this.message.MissionID = value; }
		}

		public MissionState State {
			get{ return this.message.State; }
			set{ this.message.State = value; }
		}

		public int CurrentValue {
			get{ return this.message.CurrentValue; }
			set{ this.message.CurrentValue = value; }
		}

		/// <summary>
		/// Returns the message itself, which ObjectiveManager.FindWithTag matches by reference.
		/// </summary>
		public object Tag {
			get{ return this.message; }
		}

		/// <summary>
		/// CurrentValue (int) is widened to long for each comparison; for example Greater with
		/// maxTargetValue 10 is false at 10 and true at 11. An unknown function logs an error and
		/// counts as not complete.
		/// </summary>
		public bool Completed {
			get {
				switch (completeFunction) {
				case KPICompleteFunction.Never:
					return false;
				case KPICompleteFunction.Less:
					return CurrentValue < maxTargetValue;
				case KPICompleteFunction.LessEqual:
					return CurrentValue <= maxTargetValue;
				case KPICompleteFunction.Greater:
					return CurrentValue > maxTargetValue;
				case KPICompleteFunction.GreaterEqual:
					return CurrentValue >= maxTargetValue;
				case KPICompleteFunction.Equal:
					return CurrentValue == maxTargetValue;
				case KPICompleteFunction.NotEqual:
					return CurrentValue != maxTargetValue;
				case KPICompleteFunction.Always:
					return true;
				default:
					logger.Error ("Unsupported function {0}", completeFunction);
					return false;
				}
			}
		}

		public bool CurrentLevelCompleted {
			get {
				// Once State is Completed this always reports false, so after OnCurrentComplete
				// the level check stays off until State is set back elsewhere.
				if (this.State == MissionState.Completed)
					return false;

				switch (completeFunction) {
				case KPICompleteFunction.Never:
					return false;
				case KPICompleteFunction.Less:
					return CurrentValue < CurrentTargetValue;
				case KPICompleteFunction.LessEqual:
					return CurrentValue <= CurrentTargetValue;
				case KPICompleteFunction.Greater:
					return CurrentValue > CurrentTargetValue;
				case KPICompleteFunction.GreaterEqual:
					return CurrentValue >= CurrentTargetValue;
				case KPICompleteFunction.Equal:
					return CurrentValue == CurrentTargetValue;
				case KPICompleteFunction.NotEqual:
					return CurrentValue != CurrentTargetValue;
				case KPICompleteFunction.Always:
					return true;
				default:
					logger.Error ("Unsupported function {0}", completeFunction);
					return false;
				}
			}
		}

		public event Action CurrentLevelMissionCompleted;
		public event Action MissionCompleted;

		public LevelMission(IMissionMessage message, KPIType type, KPIValueOperation valueOperation, KPICompleteFunction completeFunction, long maxTargetValue, long currentTargetValue)
		{
			this.message = message;
			this.type = type;
			this.valueOperation = valueOperation;
			this.completeFunction = completeFunction;
			this.maxTargetValue = maxTargetValue;
			this.CurrentTargetValue = currentTargetValue;
		}

		public void ReceiveEvent(KPIType type, int value)
		{

			if (this.type != type)
				return;
			
			// OverTop keeps the highest value seen: 4 then 2 leaves 4. EqualOverwrite stores a
			// value only when it equals CurrentTargetValue exactly, so with a target of 5, 5 is
			// stored and 6 is dropped.
			switch (valueOperation) {
			case KPIValueOperation.Add: 
				CurrentValue += value;
				break;
			case KPIValueOperation.Overwrite:
				CurrentValue = value;
				break;
			case KPIValueOperation.OverTop:
				if (value > CurrentValue)
					CurrentValue = value;
				break;
			case KPIValueOperation.EqualOverwrite:
				if (value == CurrentTargetValue)
					CurrentValue = value;
				break;
			}
		}

		public void OnCurrentComplete()
		{
			// Any state other than Uncompleted only logs a warning; the state is still set and the
			// event is still raised.
			if (this.State != MissionState.Uncompleted)
				logger.Warn("Invalid mission state {0}" , this.State);
			this.State = MissionState.Completed;

			if (CurrentLevelMissionCompleted != null)
				CurrentLevelMissionCompleted ();
		}

		public void OnComplete()
		{
			if (this.State != MissionState.Uncompleted)
				logger.Warn("Invalid mission state {0}" , this.State);
			this.State = MissionState.Completed;

			if (MissionCompleted != null)
				MissionCompleted ();

			logger.Info ("Mission {0} completed" , this.MissionID);
		}

	}

}
