/*
 * Serializable tree entry that holds a kissIOType, a depth, a position, a path and a name, and
 * links to its parent entry and a list of child entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace galneZo
{
	[Serializable]
    public class kissFolderStruc
    {
        public kissIOType type;
        public int level;
        public int index;
        public kissFolderStruc Parent;
        public string path = "";
        public string name = "";
        public List<kissFolderStruc> Children = new List<kissFolderStruc>();

        public kissFolderStruc()
        {
        }
    }
}
