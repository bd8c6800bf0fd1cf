/*
 * Describes one kind of track piece: its category, environment, difficulty, selection odds,
 * behaviour flags, the pieces around and after it, and its prefab variations with their odds.
 * ToJson walks the public fields by reflection into a dictionary keyed by field name, writing enum
 * values and enum list items as names. SetDataFromDictionary parses such a string and sets each
 * named field through ReadValue, which rebuilds enums, lists and plain values as the field's
 * declared type. Because both sides use reflection, a new public field is written and read with no
 * further code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class TrackPieceTypeDefinition
{
    public TrackPiece.PieceType TrackType;
    public TrackPieceTypeCategory TrackCategory;
    public int EnvironmentSet;
    public int Environment;
    public int DifficultyLevel;
    /// <summary>
    /// These defaults stay when the data read leaves the field out: weight 1 and both allowances
    /// on.
    /// </summary>
    public float SelectionOdds = 1;
    public bool AllowInRegularRotation = true;
    public bool AllowWhenFastTravelling = true;

    public bool IsBalloon;
    public bool IsCloudsJunction;
    public bool IsTransitionTunnel;
    public bool IsCurve;
    public bool IsJumpOver;
    public bool IsSlideUnder;
    public bool IsStumble;
    public bool IsTurnLeft;
    public bool IsTurnRight;
    public bool IsJunction;
    public bool IsStairs;
    public bool IsZipLine;
    public bool IsLedgeLeft;
    public bool IsLedgeRight;
    public bool IsMine;

    public TrackPiece.PieceType AfterJunctionPiece;
    public TrackPiece.PieceType AlternateAfterJunctionPiece;
    public TrackPiece.PieceType CompoundPieceMiddleType;
    public TrackPiece.PieceType CompoundPieceEndType;
    public int CompoundPieceMinMiddleCount;
    public int CompoundPieceMaxMiddleCount;

    public List<TrackPiece.PieceType> PrePieces = new List<TrackPiece.PieceType>();
    public List<TrackPiece.PieceType> PostPieces = new List<TrackPiece.PieceType>();

    // The prefab variations of this piece, each with its own selection odds.
    public List<string> Variations = new List<string>();
    /// <summary>
    /// Parallel to Variations: the odds at index i belong to the name at index i.
    /// </summary>
    public List<float> VariationOdds = new List<float>();

    /// <summary>
    /// Adds to both lists together so they keep the same length.
    /// </summary>
    public void AddVariation(string name, float odds)
    {
        Variations.Add(name);
        VariationOdds.Add(odds);
    }

    /// <summary>
    /// Writes every public field under its own name; piece types and categories by name.
    /// </summary>
    public string ToJson()
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // GetFields with no flags gives the public fields, so every field above is written, lists
        // included.
        foreach (FieldInfo field in GetType().GetFields())
        {
            object value = field.GetValue(this);
            // A list is copied into a List<object> with enum items turned into names, e.g.
            // PrePieces holding one piece type becomes a one-item list of its name; strings and
            // floats pass unchanged.
            if (value is IList list)
            {
                List<object> items = new List<object>();
                foreach (object item in list)
                    items.Add(item is Enum ? item.ToString() : item);
                value = items;
            }
            // The field name is the key, so renaming a field changes the key and older data no
            // longer fills it.
            data.Add(field.Name, value is Enum ? value.ToString() : value);
        }
        return data.toJson();
    }

    /// <summary>
    /// Reads back a string that ToJson wrote. Fields it does not name keep their defaults.
    /// </summary>
    public void SetDataFromDictionary(string json)
    {
        Dictionary<string, object> data = json.dictionaryFromJson();
        foreach (FieldInfo field in GetType().GetFields())
        {
            object value;
            // A field absent from the data keeps its initial value, so data without a newer field
            // still reads.
            if (data.TryGetValue(field.Name, out value))
                field.SetValue(this, ReadValue(field.FieldType, value));
        }
    }

    /// <summary>
    /// Converts one parsed value to a field's declared type, recursing into list items.
    /// </summary>
    static object ReadValue(Type type, object value)
    {
        // Enums were written as names, so the value must be a string naming a member of that enum;
        // Enum.Parse throws otherwise.
        if (type.IsEnum)
            return Enum.Parse(type, (string)value);
        // The only generic field types here are List<T>, so a new list of the field's own type is
        // made and filled item by item, replacing the initial list.
        if (type.IsGenericType)
        {
            IList list = (IList)Activator.CreateInstance(type);
            foreach (object item in (List<object>)value)
                list.Add(ReadValue(type.GetGenericArguments()[0], item));
            return list;
        }
        // Plain values go through Convert.ChangeType, e.g. a whole number read back as a long
        // becomes an int for DifficultyLevel, and 0.5 read as a double becomes a float for
        // SelectionOdds.
        return Convert.ChangeType(value, type);
    }
}
