/*
 * Coroutine wait enumerators that always yield null as Current. CustomYieldInstruction keeps
 * running while its abstract keepWaiting is true. WaitWhile does the same with a predicate
 * supplied at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

namespace galneZo
{
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Returns keepWaiting, so a driver stepping it once per frame stops as soon as it turns
        /// false. Reset does nothing.
        /// </summary>
        public bool MoveNext()
        {
            return this.keepWaiting;
        }
        public void Reset() { }
    }
    
    public class WaitForLayoutComplete : CustomYieldInstruction
    {
        int layoutPending;
        
        public override bool keepWaiting
        {
            get { return layoutPending == 1; }
        }
    }
    

    public class WaitWhile : IEnumerator
    {
        private Func<bool> m_Predicate;
        public object Current
        {
            get { return null; }
        }
        public bool MoveNext()
        {
            // The predicate is called on each step, and enumeration ends the first time it returns
            // false.
            return m_Predicate();
        }
        public void Reset() { }
        public WaitWhile(Func<bool> predicate)
        {
            m_Predicate = predicate;
        }
    }
}
