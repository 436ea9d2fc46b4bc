/*
 * A task that takes a step each time a listed gDestroyObj reports destruction. On start it assigns
 * its handler to each object's onDestroy field, replacing any earlier handler. The final step
 * waits one second.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class TaskDestroy : Task
    {
        public List<gDestroyObj> objectsToDestroy;

        protected override void OnStart()
        {
            foreach (var objectToDestroy in objectsToDestroy)
            {
                objectToDestroy.onDestroy = OnDestroyObject;
            }
        }

        private void OnDestroyObject()
        {
            if (IsLastStep())
            {
                Invoke("NextStep", 1f);
            }
            else
            {
                NextStep();
            }
        }
    }
}
