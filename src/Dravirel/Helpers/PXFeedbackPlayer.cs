/*
 * Holds a list of named MMFeedbacks that can be edited in the inspector, and plays the first entry
 * whose name matches exactly. Each call scans the list from the start.
 */
using System;
using System.Collections.Generic;
using MoreMountains.Feedbacks;
using UnityEngine;

namespace Dravirel.Helpers
{
    [Serializable]
    public class PXFeedback
    {
        public string name;
        public MMFeedbacks feedbacks;
    }

    /// <summary>
    /// Plays this object's feedbacks by name; a name with no entry plays nothing.
    /// </summary>
    public class PXFeedbackPlayer : MonoBehaviour
    {
        public List<PXFeedback> feedbacks = new List<PXFeedback>();

        public void PlayFeedback(string feedbackName)
        {
            if (string.IsNullOrEmpty(feedbackName))
                return;

            foreach (PXFeedback feedback in feedbacks)
            {
                if (feedback != null && feedback.name == feedbackName)
                {
                    // A match with no feedbacks assigned still ends the search, so a later entry
                    // with the same name never plays.
                    feedback.feedbacks?.PlayFeedbacks();
                    return;
                }
            }
        }
    }
}
