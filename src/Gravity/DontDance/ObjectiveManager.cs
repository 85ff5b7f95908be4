/*
 * Holds the active objectives and fans each KPI event out to them. PostEvent is the one place that
 * detects completion: it fires the objectives' completion callbacks, drops fully completed
 * objectives from the list, and then signals ObjectiveStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Gravity.DontDance
{
	public class ObjectiveManager
	{
		private readonly static ILogger logger = new UnityLogger (MethodInfo.GetCurrentMethod ().DeclaringType);

		private List<IObjective> objectiveList;

		public ObjectiveManager()
		{
			objectiveList = new List<IObjective> ();
		}

		public void Reset()
		{
			objectiveList.Clear ();
		}

		public void AddObjective(IObjective mission)
		{
			objectiveList.Add (mission);
		}

		public void RemoveObjective(IObjective mission)
		{
			objectiveList.Remove (mission);
		}

		public IObjective FindWithTag(object tag)
		{
			// Uses reference equality (== on object); returns null when nothing matches.
			return objectiveList.Find (x => x.Tag == tag);				
		}

		public event Action ObjectiveStateChanged;

		public void PostEvent(KPIType type , int value)
		{
			List<IObjective> completedList = null;
			List<ILevelObjective> currentCompletedList = null;

			// Results are gathered first and callbacks run after the loop, because removing from
			// objectiveList inside this foreach would throw.
			foreach (var d in objectiveList) {
				d.ReceiveEvent(type, value);
				if (d.Completed) {
					if (completedList == null)
						completedList = new List<IObjective> ();
					completedList.Add (d);
				}
				if (d is ILevelObjective) {
					var levelObjective = d as ILevelObjective;
					if (levelObjective.CurrentLevelCompleted) {
						if (currentCompletedList == null)
							currentCompletedList = new List<ILevelObjective> ();
						currentCompletedList.Add (levelObjective);
					}
				}
			}

			if (currentCompletedList != null) {
				foreach (var d in currentCompletedList)
					d.OnCurrentComplete ();
				currentCompletedList.Clear ();
			}

			if (completedList != null) {
				foreach (var d in completedList) {
					// Objectives are removed before OnComplete so handlers already see the updated
					// list; ObjectiveStateChanged fires once per call, and only if something
					// completed.
					objectiveList.Remove (d);
				}

				foreach (var d in completedList)
					d.OnComplete ();

				completedList.Clear ();

				if (ObjectiveStateChanged != null)
					ObjectiveStateChanged ();

			}
		}
	}


}
