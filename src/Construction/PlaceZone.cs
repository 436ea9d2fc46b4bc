/*
 * Counts down the placement pieces among its children and tells every IPlaceListener when all of
 * them are placed. Start gathers the active PartOfPlaceItem children and gives each one the
 * OnPlacerOut callback. Each piece's exit lowers the remaining count by one.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class PlaceZone : MonoBehaviour
    {
        private PartOfPlaceItem[] placeItems;
        private int remainingParts;

        private List<IPlaceListener> listeners = new List<IPlaceListener>();

        void Start()
        {
            placeItems = GetComponentsInChildren<PartOfPlaceItem>();
            remainingParts = placeItems.Length;

            foreach (var placeItem in placeItems)
            {
                placeItem.SetPlacerOutAction(OnPlacerOut);
            }
        }

        void OnPlacerOut()
        {
            remainingParts--;

            // Uses <= rather than ==, so any call after zero notifies the listeners again. With no
            // pieces, nothing calls OnPlacerOut and the finish never comes.
            if (remainingParts <= 0)
            {
                OnPlaceFinish();
            }
        }

        void OnPlaceFinish()
        {
            foreach (IPlaceListener listener in listeners)
            {
                listener.OnPlaceFinished();
            }
        }

        public void AddPlaceListener(IPlaceListener listener)
        {
            if(!listeners.Contains(listener))
                listeners.Add(listener);
        }

        public void RemovePlaceListener(IPlaceListener listener)
        {
            listeners.Remove(listener);
        }

        public void ClearListeners()
        {
            listeners.Clear();
        }
    }
}
