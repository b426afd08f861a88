// Stand-in for the Tacticsoft table view plugin: lays out the cells of its data source under itself.
using System.Collections.Generic;
using UnityEngine;

namespace Tacticsoft
{
    public class TableView : MonoBehaviour
    {
        ITableViewDataSource source;
        bool reloadNeeded;
        List<TableViewCell> visibleCells = new List<TableViewCell>();
        List<TableViewCell> reusableCells = new List<TableViewCell>();

        public ITableViewDataSource dataSource
        {
            get { return source; }
            set { source = value; reloadNeeded = true; }
        }

        public TableViewCell GetReusableCell(string reuseIdentifier)
        {
            TableViewCell cell = reusableCells.Find(c => c.reuseIdentifier == reuseIdentifier);
            reusableCells.Remove(cell);
            return cell;
        }

        // A table shown again lays out its source's rows anew.
        void OnEnable()
        {
            reloadNeeded = true;
        }

        void Update()
        {
            if (!reloadNeeded || source == null)
                return;
            reloadNeeded = false;
            foreach (TableViewCell cell in visibleCells)
            {
                cell.gameObject.SetActive(false);
                reusableCells.Add(cell);
            }
            visibleCells.Clear();
            // Every row gets a cell, and no row height is asked for or applied. The Tacticsoft
            // table creates cells only for rows in view and places them by their heights.
            int rows = source.GetNumberOfRowsForTableView(this);
            for (int row = 0; row < rows; row++)
            {
                TableViewCell cell = source.GetCellForRowInTableView(this, row);
                cell.transform.parent = transform;
                visibleCells.Add(cell);
            }
        }
    }
}
