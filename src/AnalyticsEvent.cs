/*
 * Plain data holder for one analytics event: a category, action and label with an optional numeric
 * value, plus game counters for deaths and gems, and a ToString that prints every field for
 * logging.
 */
using System;
using UnityEngine;

namespace QuavaRa
{
    public class AnalyticsEvent
    {
        private string _category;
        private string _action;
        private string _label;
        /// <summary>
        /// Nullable so an event can carry no value; string.Format then prints an empty slot for it
        /// in ToString.
        /// </summary>
        private long? _value;

        /// <summary>
        /// The game counters are stored as strings rather than numbers, so any count must be
        /// converted to text before it is assigned.
        /// </summary>
        private string _deaths;
        private string _totalGems;
        private string _collectedGems;

        #region Properties
        public string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public long? Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Deaths
        {
            get { return _deaths; }
            set { _deaths = value; }
        }

        public string TotalGems
        {
            get { return _totalGems; }
            set { _totalGems = value; }
        }

        public string CollectedGems
        {
            get { return _collectedGems; }
            set { _collectedGems = value; }
        }
        #endregion

        public override string ToString()
        {
            return string.Format("[AnalyticsEvent: Category={0}, Action={1}, Label={2}, Value={3}, Deaths={4}, TotalGems={5}, CollectedGems={6}]", Category, Action, Label, Value, Deaths, TotalGems, CollectedGems);
        }
    }
}
