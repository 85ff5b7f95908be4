/*
 * Tracks a single-threshold mission. ReceiveEvent folds KPI values of the configured type into the
 * counter stored in the IMissionMessage. Completed compares that counter with targetValue using
 * the configured KPICompleteFunction, and OnComplete marks the message Completed, raises
 * MissionCompleted and logs. All mutable state lives in the message, reached through MissionID,
 * State and CurrentValue.
 */
using System;
using System.Reflection;

namespace Gravity.DontDance
{
	public class Mission : IObjective
	{
		private readonly static ILogger logger = new UnityLogger (MethodInfo.GetCurrentMethod ().DeclaringType);

		private IMissionMessage message;

		private KPIType type;
		private KPIValueOperation valueOperation;
		private KPICompleteFunction completeFunction;
		private int targetValue;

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

		public object Tag {
			get{ return this.message; }
		}

		/// <summary>
		/// Example: GreaterEqual with targetValue 8 and CurrentValue 5 is false; an Add event of 3
		/// makes it 8 and true. Completed does not look at State, so it can stay true after
		/// OnComplete.
		/// </summary>
		public bool Completed {
			get {
				switch (completeFunction) {
				case KPICompleteFunction.Never:
					return false;
				case KPICompleteFunction.Less:
					return CurrentValue < targetValue;
				case KPICompleteFunction.LessEqual:
					return CurrentValue <= targetValue;
				case KPICompleteFunction.Greater:
					return CurrentValue > targetValue;
				case KPICompleteFunction.GreaterEqual:
					return CurrentValue >= targetValue;
				case KPICompleteFunction.Equal:
					return CurrentValue == targetValue;
				case KPICompleteFunction.NotEqual:
					return CurrentValue != targetValue;
				case KPICompleteFunction.Always:
					return true;
				default:
					logger.Error ("Unsupported function {0}", completeFunction);
					return false;
				}
			}
		}

		public event Action MissionCompleted;

		public Mission(IMissionMessage message, KPIType type, KPIValueOperation valueOperation, KPICompleteFunction completeFunction, int targetValue)
		{
			this.message = message;
			this.type = type;
			this.valueOperation = valueOperation;
			this.completeFunction = completeFunction;
			this.targetValue = targetValue;
		}

		public void ReceiveEvent(KPIType type, int value)
		{
			if (this.type != type)
				return;
			
			// Add sums (5 plus 3 gives 8), Overwrite replaces, OverTop keeps the maximum, and
			// EqualOverwrite stores the value only when it equals targetValue; any other operation
			// leaves the counter unchanged.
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
				if (value == targetValue)
					CurrentValue = value;
				break;
			}
			
		}

		public void OnComplete()
		{
			// A repeated call logs a warning but still sets Completed and raises the event again.
			if (this.State != MissionState.Uncompleted)
				logger.Warn("Invalid mission state {0}" , this.State);
			this.State = MissionState.Completed;
			if (MissionCompleted != null)
				MissionCompleted ();

			logger.Info ("Mission {0} completed" , this.MissionID);
		}

	}
}
