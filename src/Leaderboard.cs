/*
 * Serializable inspector data for one leaderboard: a local Id used for lookup and a
 * platform-dependent game-service id read through GsId.
 */
using Assets.Scripts.Data;

using UnityEngine;

namespace QuavaRa
{
    [System.Serializable]
    public class Leaderboard
    {
        [SerializeField]
        private string _id;
        public string Id
        {
            get { return _id; }
        }

        [SerializeField]
        private PlatformDependentData _gsId;
        public string GsId
        {
            get { return _gsId.Value; }
        }
    }
}
