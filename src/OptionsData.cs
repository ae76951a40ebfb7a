/*
 * Turns option pairs into one flat string and back. ToString and FromString both work on the
 * shared OptionsManager.optionsDictionary, not on the instance's own dictionaries. The format is
 * "key,value;" pairs for the general options, a backslash, then the same kind of pairs for the
 * Rewired section.
 */
using System;
using System.Collections.Generic;

#region Array-Class

[Serializable]
public class DataArray
{
    public DataItem[] items;
    /// <summary>
    /// Fills every slot with a new DataItem, so no entry is null; a count of 0 gives an empty
    /// array.
    /// </summary>
    public DataArray(int optionDataItemCount)
    {
        items = new DataItem[optionDataItemCount];
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = new DataItem();
        }
    }
}

[Serializable]
public class DataItem
{
    public string key;
    public string value;
}
#endregion


#region newValidClass

[Serializable]
public class SerializableOptionData
{
    public Dictionary<string, string> serializableDictionary;
    public Dictionary<string, string> serializableRewiredXML;

    public SerializableOptionData ()
    {
        serializableDictionary = new Dictionary<string, string>();

        serializableRewiredXML = new Dictionary<string, string>();
    }

    public override string ToString()
    {
        if (OptionsManager.optionsDictionary == null)
        {
            man.optionsManager.InitializeOptionsDictionary(false);
        }

        string returnString = string.Empty;

        // A Dictionary returns its keys and values in matching order, so index i in both arrays
        // forms one pair. Example: {"Volume":"5"} and {"Pad":"x"} give Volume,5;\Pad,x;. To read
        // back intact, keys and values must hold no comma, semicolon or backslash.
        string[] keys = new string[OptionsManager.optionsDictionary.serializableDictionary.Keys.Count];
        string[] values = new string[keys.Length];

        OptionsManager.optionsDictionary.serializableDictionary.Keys.CopyTo(keys, 0);
        OptionsManager.optionsDictionary.serializableDictionary.Values.CopyTo(values, 0);

        for (int i = 0; i < keys.Length; i++)
            returnString += keys[i] + "," + values[i] + ";";

        keys = new string[OptionsManager.optionsDictionary.serializableRewiredXML.Keys.Count];
        values = new string[keys.Length];

        OptionsManager.optionsDictionary.serializableRewiredXML.Keys.CopyTo(keys, 0);
        OptionsManager.optionsDictionary.serializableRewiredXML.Values.CopyTo(values, 0);

        returnString += "\\";

        for (int i = 0; i < keys.Length; i++)
            returnString += keys[i] + "," + values[i] + ";";

        return returnString;

    }

    public void FromString(string data)
    {
        // Part 0 holds the general options and part 1, if present, the Rewired pairs.
        string[] rawData = data.Split('\\');

        string[] entries = rawData[0].Split(';');

        man.optionsManager.InitializeOptionsDictionary(false);

        if (rawData.Length > 0)
        {
            for (int i = 0; i < entries.Length; i++)
            {
                // Trailing semicolons leave empty entries, which are skipped, as is any entry that
                // does not split into exactly two parts.
                if (!entries[i].Equals(string.Empty))
                {
                    string[] keyValue = entries[i].Split(',');
                    if (keyValue.Length == 2)
                    {

                        // A leading '[' is stripped from keys and leading spaces from values; a
                        // RewiredXML key ends the first section.
                        if (keyValue[0].TrimStart('[') == "RewiredXML")
                        {
                            break;
                        }
                        else
                        {
                            OptionsManager.optionsDictionary.serializableDictionary[keyValue[0].TrimStart('[')] = keyValue[1].TrimStart(' ');
                        }
                    }
                }
            }
        }

        if ((rawData.Length > 1) && (!string.IsNullOrEmpty(rawData[1])))
        {
            entries = rawData[1].Split(';');
            for (int i = 0; i < entries.Length; i++)
            {
                if (!entries[i].Equals(string.Empty))
                {
                    string[] keyValue = entries[i].Split(',');
                    if (keyValue.Length == 2)
                    {
                        OptionsManager.optionsDictionary.serializableRewiredXML[keyValue[0].TrimStart('[')] = keyValue[1].TrimStart(' ');
                    }
                }
            }
        }

    }
}

#endregion
