/*
 * Serializable data holder for a transition: a percent plus begin and end points.
 */
using System;

namespace galneZo
{
    [Serializable]
    public class kissTransition
    {
        public kissTransition()
        {
        }

        public float percent;
        public float beginsAt;
        public float endsAt;
    }
}
