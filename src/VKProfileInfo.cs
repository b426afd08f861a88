/*
 * Serializable VK profile filled by GetProfileInfoCo; an age of zero means the birth year was
 * unavailable.
 */
using System;
using UnityEngine;

[Serializable]
public class VKProfileInfo
{
    public enum Gender { Unknown, Male, Female }

    public string firstName;
    public string lastName;
    public int age;

    public Gender gender;
    public string country;
    public string town;

    public string vkId;
}
