/*
 * An object pool of Entities.Node copies made from one reference. The elements list holds every
 * instance ever created: slots 0 to index are in use and the rest wait for reuse. Create grows the
 * list when the in-use range reaches its end. Destroy swaps a released slot to just past the
 * in-use range so it is reused next, and tells each moved element its new slot through
 * SetPoolIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telretor
{
    public class Pool
    {
        /// <summary>
        /// Read only by the pause and resume hierarchy toggles in this class.
        /// </summary>
        public Entities.Node parent;
        protected Entities.Node reference;
        /// <summary>
        /// Raised by Create, lowered by Destroy and reset by Clear; nothing else in this class
        /// reads it.
        /// </summary>
        protected int count;
        /// <summary>
        /// Number of instances in elements, kept equal to elements.Count by CreateElement.
        /// </summary>
        protected int capacity;
        /// <summary>
        /// Last in-use slot, so -1 means no element is in use.
        /// </summary>
        protected int index = -1;
        protected List<Entities.Node> elements = new List<Entities.Node>();
        protected List<Entities.Node> activeElements = new List<Entities.Node>();

        public Pool(Entities.Node reference)
        {
            this.reference = reference;

            // These virtual calls run before any subclass constructor body, so overrides must not
            // rely on fields that body sets.
            CreateStartElements();
            Subscribe();
        }

        protected virtual void Subscribe()
        {
            Events.ApplicationPaused += OnApplicationPaused;
            Events.ApplicationResumed += OnApplicationResumed;
        }

        protected virtual void Unsubscribe()
        {
        }

        /// <summary>
        /// With the development hide setting on, elements become visible while paused and are
        /// hidden again on resume.
        /// </summary>
        protected virtual void OnApplicationPaused(bool sound)
        {
            if (Telretor.Platform.Settings.development.hideElementsInHierarchy)
            {
                foreach (Entities.Node element in GetElements())
                {
                    element.ShowInHierarchy();
                }

                if (Telretor.Platform.Settings.development.hideElementsInGroups)
                {
                    parent.ShowInHierarchy();
                }
            }
        }

        protected virtual void OnApplicationResumed()
        {
            if (Telretor.Platform.Settings.development.hideElementsInHierarchy)
            {
                foreach (Entities.Node element in GetElements())
                {
                    element.HideInHierarchy();
                }

                if (Telretor.Platform.Settings.development.hideElementsInGroups)
                {
                    parent.HideInHierarchy();
                }
            }
        }

        protected virtual void CreateStartElements()
        {
            for (int i = 0; i < reference.GetPoolStartElementsCount(); i++)
            {
                CreateElement();
            }
        }

        public Entities.Node Create()
        {
            // For example, with slots 0 and 1 in use and capacity 2, index becomes 2, so
            // CreateElement appends the third instance first.
            index++;
            count++;

            if (index >= capacity)
            {
                CreateElement();
            }

            Entities.Node element = Element().Create(true);
            element.SetPool(this);
            activeElements.Add(element);
            element.Subscribe();

            return element;
        }

        public void Destroy(int index)
        {
            // The index argument is a slot number, not an activeElements position; the element at
            // that slot is detached before the swap moves it.
            Element(index).SetParent(null);
            Element(index).Unsubscribe();
            activeElements.Remove(Element(index));

            // For example, with slots 0 to 2 in use, Destroy(0) swaps slots 0 and 2 and sets index
            // to 1. The released element now sits in slot 2 and is handed out by the next Create.
            if (this.index >= 0)
            {
                Swap(index, this.index);
                Element(index).SetPoolIndex(index);
                Element(this.index).SetPoolIndex(this.index);
                count--;
                this.index--;
            }
        }

        public void CreateElement()
        {
            Entities.Node element = MonoBehaviour.Instantiate(reference);
            // The new instance's pool index is its position in elements, read before capacity is
            // incremented.
            element.SetPoolIndex(capacity);
            elements.Add(element);
            capacity++;
        }

        public void DestroyElement()
        {

        }

        public Entities.Node Element()
        {
            return Element(index);
        }

        public Entities.Node Element(int index)
        {
            return elements[index];
        }

        public List<Entities.Node> GetElements()
        {
            // Returns the live list, so callers that reorder it break the slot bookkeeping.
            return elements;
        }

        public List<Entities.Node> GetActiveElements()
        {
            return activeElements;
        }

        public Entities.Node GetReference()
        {
            return reference;
        }

        public void Clear()
        {
            // Iterates a copy so element.Destroy can change activeElements without invalidating
            // the loop.
            foreach (Entities.Node element in activeElements.ToArray())
            {
                element.Destroy();
            }

            activeElements.Clear();
            count = 0;
        }

        protected void Swap(int index1, int index2)
        {
            Entities.Node swap = elements[index1];
            elements[index1] = elements[index2];
            elements[index2] = swap;
        }

        public virtual void Pause()
        {
            foreach (Entities.Node element in GetActiveElements())
            {
                element.Pause();
            }
        }

        public virtual void Resume()
        {
            foreach (Entities.Node element in GetActiveElements())
            {
                element.Resume();
            }
        }
    }
}
