/*
 * Describes a PAL report as a hierarchical, sub-typed entity whose report items are held as
 * strings and changed through add, remove, move and fetch methods.
 */
using IXVEVO.PC.BL.Api;
using System;
using System.Collections.Generic;

namespace IXVEVO.PC.BL.PAL
{
    // Enriched interfaces of base PAL report entity
    //
    public interface IPALReport : IHierarchicalEntity, ISubTypeEntity
    {      
        string Description { get; set; }

        string AppIDS { get; set; }

        /// <summary>
        /// The item IDs are held as text, while AddReportItems and RemoveReportItem take int IDs.
        /// </summary>
        string ReportItemIDS { get; set; }

        string ReportItemIdsOrder { get; set; }

        string CreatedBy { get; set; }

        DateTime? CreationDate { get; set; }

        string Blob { get; set; }

        /// <summary>
        /// Has only a getter, so callers cannot set the count.
        /// </summary>
        int NumberOfPublishedReportItems { get; }

        void AddReportItems(List<int> items);

        void RemoveReportItem(int itemToRemove);

        /// <summary>
        /// isMoveUp picks the direction of the move for the given item ID.
        /// </summary>
        void MoveReportItemOrder(int reportItemID, bool isMoveUp);
        
        List<IPALReportItem> GetReportItems();
    }
}
