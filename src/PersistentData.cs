/*
 * Keeps rotating binary save slots per prefix. Save writes the next numbered file, records that
 * number in PlayerPrefs and deletes the file saveCount slots back. Load starts at the recorded
 * number and walks backwards through up to saveCount slots, returning the first file that
 * deserializes. A corrupt newest save therefore falls back to an older one.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class PersistentData
{
    /// <summary>
    /// Number of slots Load tries, and how far behind the newest slot Save deletes.
    /// </summary>
    const int saveCount = 8;

    public static T Load<T>(string filePrefix, bool isConcreteName = false) where T : class
    {
        int saveId = PlayerPrefs.GetInt("last_save_" + filePrefix, 0);
        T loaded = null;

        // With isConcreteName only the single fixed-name file is tried; otherwise up to saveCount
        // numbered slots are tried, so saveId 10 tries 10 down to 3.
        for (int i = 0; i < (isConcreteName ? 1 : saveCount); ++i)
        {
            // Never goes below slot 0, so saveId 2 tries only slots 2, 1 and 0.
            if (saveId - i < 0)
                break;

            string full_path;
            if (isConcreteName)
                full_path = Application.persistentDataPath + "/" + filePrefix + ".dat";
            else
                full_path = GetFilePath(filePrefix, saveId - i);

            if (File.Exists(full_path))
            {
                FileStream file = null;
                
                try
                {
                    BinaryFormatter bf = new BinaryFormatter();
                    file = File.Open(full_path, FileMode.Open);
                    // A read error or a wrong type lands in the catch, and the loop moves on to
                    // the next older slot.
                    loaded = (T)bf.Deserialize(file);
                    Debug.Log("data loaded from " + full_path); 
                    return loaded;
                }
                catch (System.Exception e)
                {
                    Debug.LogWarning("load file error: " + e.Message); 
                }
                finally
                {
                    if (file != null)
                        file.Dispose();
                }
            }
        }

        // Still null when no slot could be read.
        return loaded;
    }

    public static void Save<T>(T obj, string prefix)
    {
        int saveIndex = PlayerPrefs.GetInt("last_save_" + prefix, 0);
        // Writes one past the recorded index, so the first save for a prefix goes to slot 1.
        string full_path = GetFilePath(prefix, saveIndex + 1);

        FileStream file = null;
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            file = File.Open(full_path, FileMode.OpenOrCreate, FileAccess.Write);
            bf.Serialize(file, obj);

            // The index advances only after Serialize succeeds, so a failed write leaves Load
            // starting at the previous slot.
            PlayerPrefs.SetInt("last_save_" + prefix, saveIndex + 1);

            // With index 10 this save went to slot 11 and slot 2 is deleted; File.Delete does
            // nothing when that file does not exist.
            string to_delete = GetFilePath(prefix, saveIndex - saveCount);
            File.Delete(to_delete);
            Debug.LogWarning("good save file : " + full_path);
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("load file error: " + e.Message); 
        }
        finally
        {
            if (file != null)
                file.Dispose();
        }
    }

    static string GetFilePath(string prefix, int saveId)
    {
        return Application.persistentDataPath + "/" + prefix + "_" + saveId + ".dat";
    }
}
