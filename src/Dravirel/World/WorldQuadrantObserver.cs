/*
 * Tracks which quadrant a reference transform is in and reports when it has moved to another one.
 * Both quadrant fields start from the reference's position. Each QuadrantChanged call moves the
 * current quadrant to the reference's position. When that differs from the previous one, it brings
 * the previous one up to date and returns true, so each move is reported once.
 */
using UnityEngine;

namespace Dravirel.World
{
    public class WorldQuadrantObserver : IQuadrantObserver
    {
        public Transform Reference { get; set; }

        private Quadrant _previousQuadrant, _currentQuadrant;
        private QuadrantManager _quadrantManager;

        public WorldQuadrantObserver(Transform reference, QuadrantManager quadrantManager)
        {
            _quadrantManager = quadrantManager;
            this.Reference = reference;

            _previousQuadrant = _quadrantManager.GetPositionQuadrant(reference.position);
            _currentQuadrant = _quadrantManager.GetPositionQuadrant(reference.position);
        }

        public bool QuadrantChanged()
        {
            // With no reference, nothing is updated and no change is reported.
            if (Reference != null)
            {
                UpdateCurrentQuadrant();

                if (CurrentQuadrantIsDifferentFromPrevious()) 
                {
                    UpdatePreviousQuadrant();
                    return true;
                }

                return false;

            } else
            {
                return false;
            }
        }

        private void UpdateCurrentQuadrant()
        {
            _currentQuadrant.SetNewQuadrantByPosition(Reference.position, _quadrantManager.quadrantCellSize);
        }

        private bool CurrentQuadrantIsDifferentFromPrevious()
        {
            return !_currentQuadrant.Equals(_previousQuadrant);
        }

        private void UpdatePreviousQuadrant()
        {
            _previousQuadrant.SetNewQuadrantByPosition(Reference.position, _quadrantManager.quadrantCellSize);
        }

    }
}
