/*
 * Declares a tree builder that returns the root Node for an id down to a chosen TreeDepth, with a
 * FoldersOnly switch, plus an enum of script version-control states.
 */
using System;
using System.ComponentModel;
using IXVEVO.PC.BL.Tree.Model;

namespace IXVEVO.PC.BL.Tree
{
    public interface ITreeBL
    {
        Node GetRoot(int id, TreeDepth depth);
        bool FoldersOnly { get; set; }
    }

    /// <summary>
    /// AllLevels is Int32.MaxValue, so when compared as a number it exceeds any real level count;
    /// One_Level and Two_Levels equal 1 and 2.
    /// </summary>
    public enum TreeDepth
    {
        [Description("All levels")]
        AllLevels = Int32.MaxValue,
        [Description("One level ")]
        One_Level = 1,
        [Description("Two levels")]
        Two_Levels = 2
    }

    public enum ScriptsVersionControlStatus
    {
        NotRelated = 0,  
        CheckedIn = 1,
        CheckedOut = 2
    }
}
