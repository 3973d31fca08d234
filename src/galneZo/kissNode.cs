/*
 * Mirrors a Unity transform hierarchy as a tree of kissNode objects, one for each transform that
 * carries a kissObject component. Each node caches its transform, component, depth and sibling
 * index, plus the indexes of its neighbouring kissObject siblings. DoDiscovery fills a node from
 * its kissObject, scans its children, then attaches it to its parent. ReDiscoverChildren rebuilds
 * the Children list by reusing each child's existing Node or creating one, then reports newly seen
 * children. ReDiscoverParent finds the parent's node and puts this node into the parent's list.
 * Find and FindAll hand searches up or down the hierarchy to kissUtility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace galneZo
{
    public class kissNode
    {
        /// <summary>
        /// Shares the transform, component and object references. Parent is rebuilt recursively up
        /// to the root, so each ancestor is a fresh copy. Children and ChildrenLast start empty. A
        /// null argument leaves every field at its default.
        /// </summary>
        public kissNode(kissNode origNavi)
        {
            if (origNavi == null)
                return;

            this.type = origNavi.type;
            this.tran = origNavi.tran;
            this.comp = origNavi.comp;
            this.obj = origNavi.obj;
            this.level = origNavi.level;
            this.index = origNavi.index;
            this.prev_index = origNavi.prev_index;
            this.next_index = origNavi.next_index;
            this.instanceID = origNavi.instanceID;

            if (origNavi.Parent != null)
                this.Parent = new kissNode(origNavi.Parent);
        }
        
        /// <summary>
        /// Needs a non-null kissObject whose Tran is set, because DoDiscovery reads the sibling
        /// index from it.
        /// </summary>
        public kissNode(kissObject ko)
        {
            this.DoDiscovery(ko);
        }
        
        public kissNode()
        {
        }

        public kissObjectType type;
        public Transform tran;
        public Component comp;
        public kissObject obj;
        public List<kissNode> Children = new List<kissNode>();
        /// <summary>
        /// Holds the Children list from the previous change check, so that newly appeared children
        /// can be detected.
        /// </summary>
        internal List<kissNode> ChildrenLast = new List<kissNode>();
        public int level;
        public int index;
        /// <summary>
        /// These are transform sibling indexes of the neighbouring kissObject children, with plain
        /// transforms skipped, and -1 at either end. For kissObjects at sibling 0 and 2 with a
        /// plain transform at 1, the node at 2 gets prev_index 0 and the node at 0 gets next_index
        /// 2.
        /// </summary>
        public int prev_index;
        public int next_index;
        public int instanceID;
        public kissNode Parent;
        /// <summary>
        /// Each flag makes a re-entrant call on the same node return at once.
        /// </summary>
        bool reDiscoverParent_inProgress;
        bool reDiscoverChildren_inProgress;
        public bool Queue_ReDiscoverChildren;
        public bool request_Refresh;

        /// <summary>
        /// Depth comes from ko.LevelsDeep and index from the transform's sibling index. Children
        /// are scanned before the parent is linked.
        /// </summary>
        public void DoDiscovery(kissObject ko)
        {
            this.comp = ko;
            this.obj = ko;
            this.tran = ko.Tran;
            this.type = ko.ObjectType;
            this.level = ko.LevelsDeep;
            this.index = ko.Tran.GetSiblingIndex();
            this.ReDiscoverChildren();
            this.ReDiscoverParent();
        }

        /// <summary>
        /// Walks the transform's children in order and keeps only those with a kissObject. An
        /// existing child node has its Parent and links rewritten only when its Parent is not
        /// already this node, and its index is left unchanged. A new child node gets depth level +
        /// 1 and its transform index, but its own children are not scanned here.
        /// </summary>
        public void ReDiscoverChildren()
        {
            if (reDiscoverChildren_inProgress)
                return;
            
            if (this.tran == null)
                return;
            
            reDiscoverChildren_inProgress = true;
            
            // A new list is assigned instead of clearing the old one, so ChildrenLast still holds
            // the previous set when the check below compares against it.
            Children = new List<kissNode>();
            int Index = 0;
            int count = 0;
            for (Index = 0; Index < tran.childCount; Index++)
            {
                Transform child = tran.GetChild(Index);
                kissObject ch = child.GetComponent<kissObject>();
                if (ch != null)
                {
                    if (ch.Node != null)
                    {
                        if (ch.Node.Parent == null || ch.Node.Parent != this)
                        {
                            ch.Node.Parent = this;
                            // The first kissObject child gets -1, and later ones get the index of
                            // the child added just before them.
                            ch.Node.prev_index = count == 0?-1:Children[count - 1].index;

                            if (count > 0 && Index < tran.childCount)
                                Children[count - 1].next_index = ch.Node.index;
                            else
                                ch.Node.next_index = -1;
                        }
                        Children.Add(ch.Node);
                        count++;
                    }
                    else
                    {
                        ch.Node = new kissNode();
                        ch.Node.Parent = this;
                        ch.Node.tran = child;
                        ch.Node.comp = ch;
                        ch.Node.obj = ch;
                        ch.Node.type = ch.ObjectType;
                        ch.Node.level = level + 1;
                        ch.Node.index = Index;
                        ch.Node.prev_index = count == 0?-1:Children[count - 1].index;
                        ch.Node.next_index = -1;
                        
                        if (count > 0 && Index < tran.childCount)
                            Children[count - 1].next_index = ch.Node.index;
                        else
                            ch.Node.next_index = -1;
                        Children.Add(ch.Node);
                        count++;
                    }
                }
            }

            // Runs after the full list is built, so every added child is compared against the
            // previous set.
            Children_CheckForChanges();
            
            reDiscoverChildren_inProgress = false;
        }

        /// <summary>
        /// Children are matched by their obj reference. If OnChildAdded is null, nothing is
        /// reported but ChildrenLast is still updated, so additions made while no handler is set
        /// are never reported later. this.obj must be set.
        /// </summary>
        internal void Children_CheckForChanges()
        {
            // Each child not in the previous list is reported through OnChildAdded.
            if (this.obj.OnChildAdded != null)
                foreach (kissNode child in Children)
                    if (!ChildrenLast.Exists(last => last.obj == child.obj)) this.obj.OnChildAdded(this.obj, child.obj);
            ChildrenLast = Children;
        }

        /// <summary>
        /// Acts only while Parent is null, so a node that already has a Parent keeps it even if its
        /// transform has moved.
        /// </summary>
        public void ReDiscoverParent()
        {
            if (reDiscoverParent_inProgress)
                return;
            reDiscoverParent_inProgress = true;
            
			// For a root transform during instantiation, a clone of kissUtility.prefabRootGO (a
			// root named "Panel" yields "Panel(Clone)") is moved under
			// kissUtility.activeTransform, so the next block can find its parent.
			if (Parent == null && this.tran.parent == null)
			{
				if (kissUtility.isInstantiating)
				{
					if (this.tran.name == kissUtility.prefabRootGO.name + "(Clone)")
					{
						this.tran.parent = kissUtility.activeTransform;
					}
				}
			}
            
            if (Parent == null && this.tran.parent != null)
            {
                kissObject parentO = this.tran.parent.GetComponent<kissObject>();
                
                if (parentO != null)
                {
                    // Parent is set even when parentO.Node is null. In that case the list update
                    // below is skipped.
                    this.Parent = parentO.Node;
                    if (parentO.Node != null)
                    {
                        // When the parent does not list this transform yet, a full scan of the
                        // parent's children adds it first (as a placeholder, since this node is
                        // still being built), and the loop below puts this node in its place.
                        if (!parentO.Node.Children.Exists(n => n.tran == this.tran))
                            Parent.ReDiscoverChildren();
                        // Every entry whose transform matches is replaced by this node, and its
                        // links to the neighbouring entries are recomputed.
                        for (int x = 0; x < parentO.Node.Children.Count; x++)
                        {
                            if (parentO.Node.Children[x].tran == this.tran)
                            {
                                parentO.Node.Children[x] = this;
                                if (x > 0)
                                    parentO.Node.Children[x].prev_index = parentO.Node.Children[x - 1].index;
								else
									parentO.Node.Children[x].prev_index = -1;
                                // The previous sibling points to this node, and this node points to
                                // the next sibling or -1 when it is the last one.
                                if (x > 0)
                                    parentO.Node.Children[x - 1].next_index = parentO.Node.Children[x].index;
								parentO.Node.Children[x].next_index = x + 1 < parentO.Node.Children.Count ? parentO.Node.Children[x + 1].index : -1;
                            }
                        }
                    }
                }
                
            }
            
            reDiscoverParent_inProgress = false;
        }
        
        /// <summary>
        /// Searches direct children only, neither parents nor deeper levels.
        /// </summary>
        public kissObject Find(kissObjectType FindType)
        {
            bool InParents = false;
            bool InChildren = true;
            bool Recursive = false;
            return Find(FindType, InParents, InChildren, Recursive);
        }
        
        public kissObject Find(kissObjectType FindType, bool InParents, bool InChildren, bool Recursive)
        {
            // A recursive parent search is given a depth of 10000, otherwise 1. The child search
            // takes the flag directly. Parents are checked first, and the first match wins.
            int setlevelsDeep = Recursive?10000:1;
            if (InParents)
            {
                List<kissObject> objs = kissUtility.FindObjectsInParent(this.obj, FindType, setlevelsDeep);
                if (objs.Count > 0)
                {
                    return objs[0];
                }
            }
            if (InChildren)
            {
                List<kissObject> objs = kissUtility.FindObjectsInChildren(this.obj, FindType, Recursive);
                if (objs.Count > 0)
                {
                    return objs[0];
                }
            }
            return null;
        }
        
        /// <summary>
        /// Returns parent matches followed by child matches, or an empty list when nothing matches.
        /// </summary>
        public List<kissObject> FindAll(kissObjectType FindType, bool InParents, bool InChildren, bool Recursive)
        {
            int setlevelsDeep = Recursive?10000:1;
            List<kissObject> together = new List<kissObject>();
            
            if (InParents)
            {
                List<kissObject> objs = kissUtility.FindObjectsInParent(this.obj, FindType, setlevelsDeep);
                if (objs.Count > 0)
                {
                    together.AddRange(objs);
                }
            }
            if (InChildren)
            {
                List<kissObject> objs = kissUtility.FindObjectsInChildren(this.obj, FindType, Recursive);
                if (objs.Count > 0)
                {
                    together.AddRange(objs);
                }
            }
            
            return together;
        }
    }
}
