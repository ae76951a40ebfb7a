using System;
using System.Collections.Generic;

/// <summary>
/// Helpers for the binary save: ints are four bytes, bools one byte, lists an int count then the
/// items. Writing is big-endian; reading takes the byte order asked for.
/// </summary>
public static class Extensions
{
    public static bool ArrayContains<T>(this T[] array, T item)
    {
        return Array.IndexOf(array, item) >= 0;
    }

    /// <summary>
    /// Throws when fewer than four bytes are left.
    /// </summary>
    public static int ReadInt(this byte[] data, ref int position, bool littleEndian)
    {
        if (position < 0 || position + 4 > data.Length)
        {
            throw new IndexOutOfRangeException("Read past the end of the data");
        }
        int value;
        if (littleEndian)
        {
            value = data[position] | data[position + 1] << 8 | data[position + 2] << 16 | data[position + 3] << 24;
        }
        else
        {
            value = data[position] << 24 | data[position + 1] << 16 | data[position + 2] << 8 | data[position + 3];
        }
        position += 4;
        return value;
    }

    public static List<bool> ReadBoolList(this byte[] data, ref int position, bool littleEndian)
    {
        int count = ReadCount(data, ref position, littleEndian);
        // Not preallocated: a count read in the wrong byte order can be huge.
        List<bool> list = new List<bool>();
        for (int i = 0; i < count; i++)
        {
            list.Add(data[position] != 0);
            position++;
        }
        return list;
    }

    public static List<LevelGameState> ReadLevelGamestatesList(this byte[] data, ref int position, bool littleEndian)
    {
        int count = ReadCount(data, ref position, littleEndian);
        List<LevelGameState> list = new List<LevelGameState>();
        for (int i = 0; i < count; i++)
        {
            LevelGameState state = new LevelGameState();
            state.initialized = data[position] != 0;
            position++;
            state.seenCutscenes = data.ReadBoolList(ref position, littleEndian);
            list.Add(state);
        }
        return list;
    }

    public static void WriteInBuffer(ref byte[] buffer, int value, ref short position)
    {
        buffer[position] = (byte)(value >> 24);
        buffer[position + 1] = (byte)(value >> 16);
        buffer[position + 2] = (byte)(value >> 8);
        buffer[position + 3] = (byte)value;
        position += 4;
    }

    public static void WriteInBuffer(ref byte[] buffer, List<bool> list, ref short position)
    {
        WriteInBuffer(ref buffer, list.Count, ref position);
        for (int i = 0; i < list.Count; i++)
        {
            buffer[position] = (byte)(list[i] ? 1 : 0);
            position++;
        }
    }

    public static void WriteInBuffer(ref byte[] buffer, List<LevelGameState> list, ref short position)
    {
        WriteInBuffer(ref buffer, list.Count, ref position);
        for (int i = 0; i < list.Count; i++)
        {
            buffer[position] = (byte)(list[i].initialized ? 1 : 0);
            position++;
            WriteInBuffer(ref buffer, list[i].seenCutscenes, ref position);
        }
    }

    /// <summary>
    /// A negative count can only come from damaged data or the wrong byte order.
    /// </summary>
    private static int ReadCount(byte[] data, ref int position, bool littleEndian)
    {
        int count = data.ReadInt(ref position, littleEndian);
        if (count < 0)
        {
            throw new FormatException("Negative list count");
        }
        return count;
    }
}
