/*
 * Serializable inspector data for one achievement: a local Id used for lookup, a
 * platform-dependent game-service id read through GsId, and the TargetCount at which progress
 * reaches full.
 */
using Assets.Scripts.Data;

using UnityEngine;

namespace QuavaRa
{
    [System.Serializable]
    public class Achievement
    {
        [SerializeField]
        private string _id;

        [SerializeField]
        private PlatformDependentData _gsId;

        [SerializeField]
        private int _targetCount;

        public string Id
        {
            get { return _id; }
        }

        public string GsId
        {
            get {  return _gsId.Value; }
        }

        public int TargetCount
        {
            get { return _targetCount; }
        }
    }
}
