/*
 * Plain data for one VK friend who can be invited: id, display name and photo.
 */
using UnityEngine;

public class FriendInfo
{
    public string id;
    public string name;
    public string photoId;
}
