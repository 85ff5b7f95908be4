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
			return objectiveList.Find (x => x.Tag == tag);				
		}

		public event Action ObjectiveStateChanged;

		public void PostEvent(KPIType type , int value)
		{
			List<IObjective> cdl = null;
			List<ILevelObjective> curl = null;

			foreach (var d in objectiveList) {
				d.ReceiveEvent(type, value);
				if (d.Completed) {
					if (cdl == null)
						cdl = new List<IObjective> ();
					cdl.Add (d);
				}
				if (d is ILevelObjective) {
					var c = d as ILevelObjective;
					if (c.CurrentLevelCompleted) {
						if (curl == null)
							curl = new List<ILevelObjective> ();
						curl.Add (c);
					}
				}
			}

			if (curl != null) {
				foreach (var d in curl)
					d.OnCurrentComplete ();
				curl.Clear ();
			}

			if (cdl != null) {
				foreach (var d in cdl) {
					objectiveList.Remove (d);
				}

				foreach (var d in cdl)
					d.OnComplete ();

				cdl.Clear ();

				if (ObjectiveStateChanged != null)
					ObjectiveStateChanged ();

			}
		}
	}


}
