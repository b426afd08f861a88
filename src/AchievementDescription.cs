/*
 * Plain serializable record of one achievement's id, localization string keys, per-platform ids
 * and image or link fields.
 */
using UnityEngine;

[System.Serializable]
public class AchievementDescription{
    public string      id;
    public string      nameStringId;
    public string      descriptionStringId;
    public string      androidId;
    public string      iosId;
    public string      urlFbImage;
    public string      urlVkImage;
    public string      urlId;
}
