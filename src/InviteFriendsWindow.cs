/*
 * Shows a table of friends in which each row is filled from one FriendInfo. Pressing a row raises
 * inviteRequested with that friend. Start wires the data source and Init hands it the list.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Tacticsoft;

public class InviteFriendsWindow : WindowBase
{
	public TableView table;
	public GameObject cellPrefab;
	GenericDataSource<FriendInfo, FriendView> source = new GenericDataSource<FriendInfo, FriendView>();
	
	public Action<FriendInfo> inviteRequested;


	void Start ()
	{
		source.cellPrefab = cellPrefab;
		source.fillFactory = (info, view) =>
		{
			view.Fill(info);
			view.press = () =>
			{
				// Something must subscribe to inviteRequested before a row is pressed, because
				// invoking an unassigned delegate throws here.
				inviteRequested(info);
			};
		};
		
		table.dataSource = source;
	}

	public void Init(List<FriendInfo> friends)
	{
		source.data = friends;
	}
}
