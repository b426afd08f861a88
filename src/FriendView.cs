/*
 * A table view cell showing a friend's name and photo. Fill resets the cell and schedules an
 * asynchronous download, and the downloaded image replaces the icon sprite when it finishes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;

public class FriendView : TableViewCell {

	public Image icon;

	public Text nameText;
	
	public override string reuseIdentifier
	{
		get { return "f"; }
	}

	public System.Action press;

	public void Invite()
	{
		if(press != null)
			press();
	}

	private Coroutine loading;
	private string imgUrl;
	private Sprite photo;

	private IEnumerator LoadImage(string url)
	{

		WWW www = new WWW(url);
		yield return www;

		Texture2D texture = www.texture;
		// Destroying the previous sprite and its texture stops each refill from keeping the last
		// downloaded photo alive.
		if (photo != null) { Destroy(photo.texture); Destroy(photo); }
		icon.sprite = photo = Sprite.Create(texture , new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		loading = null;
	}

	private void LoadWrap()
	{
		loading = StartCoroutine(LoadImage(imgUrl));
	}
	
	public void Fill(FriendInfo friend)
	{
		icon.sprite = null;
		// Stopping the pending download keeps a slow earlier image from landing in a reused cell.
		if(loading != null)
			StopCoroutine(loading);
		try
		{
			imgUrl = friend.photoId;
			Invoke("LoadWrap", 0.001f);
		}
		catch{}
		
		nameText.text = friend.name;
	}
}
