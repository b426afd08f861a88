/*
 * Feeds a Tacticsoft TableView from an IList. The row count comes from data, the fixed row height
 * and reuse id come from cellPrefab, and fillFactory fills each cell. cellPrefab must be set
 * before the table asks for rows, because both the height and the prefab to instantiate come from
 * it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Tacticsoft;

class GenericDataSource<T,TV> : ITableViewDataSource where TV : TableViewCell
{
	[HideInInspector]
	public IList<T> data;
	public Action<T,TV> fillFactory;
	public string rId = "a";

    #region Resizable
    public GameObject cellPrefab
    {
        set
        {
            _cellPrefab = value;
			cellHeight = _cellPrefab.GetComponent<RectTransform>().rect.height;
			rId = _cellPrefab.GetComponent<TableViewCell>().reuseIdentifier;
			_cellPrefab.SetActive(true);
		}
    }

    private GameObject _cellPrefab;

	float cellHeight;
    #endregion

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        return data==null?0:data.Count;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
		return cellHeight;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
		TableViewCell cell = tableView.GetReusableCell(rId);
		if( cell == null ){
			cell = (GameObject.Instantiate(_cellPrefab) as GameObject).GetComponent<TableViewCell>();
			cell.reuseIdentifier = rId;
		}
		cell.gameObject.SetActive(true);

		// A row past the end of the list logs an error and returns the cell unfilled.
		if( data.Count<=row){ // Выход за границы
			Debug.LogError("out of range data");
			return cell;
		}

		T item = data[row];
		fillFactory(item, cell.GetComponent<TV>());
        
		return cell.GetComponent<TV>();
    }

}
