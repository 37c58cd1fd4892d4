/*
 * Bundles a grid timecard with its employees, cost codes, earn codes, cells, rows and amounts in
 * one response object.
 */
using System.Collections.Generic;

namespace CALBETOR.Mobile.FL.Domain.Library.CloudStorage.GridTimecard
{
    public class GridTimecardResponse
    {
        public GridTimecard GridTimecard { get; set; }
        /// <summary>
        /// Every list starts empty rather than null, so a response whose lists were never filled
        /// can still be enumerated safely.
        /// </summary>
        public List<GridEmployee> Employees { get; set; } = new List<GridEmployee>();
        public List<GridCostCode> CostCodes { get; set; } = new List<GridCostCode>();
        public List<GridEarnCode> EarnCodes { get; set; } = new List<GridEarnCode>();

        public List<GridCell> Cells { get; set; } = new List<GridCell>();
        public List<GridRow> Rows { get; set; } = new List<GridRow>();
        public List<GridAmount> Amounts { get; set; } = new List<GridAmount>();
    }
}
