using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A premade run of track pieces, laid down as one.
/// </summary>
public class TrackSegment
{
    public static Dictionary<string, TrackSegment> SegmentDictionary = new Dictionary<string, TrackSegment>();

    public string Name;
    public List<TrackPiece.PieceType> Pieces = new List<TrackPiece.PieceType>();

    /// <summary>
    /// Rebuilds the dictionary from OZGameData/TrackSegments: a JSON object of segment name to a
    /// list of piece type names. It stays empty when the file is missing.
    /// </summary>
    public static void PopulateSegmentDictionary()
    {
        SegmentDictionary.Clear();
        TextAsset dataAsset = Resources.Load("OZGameData/TrackSegments") as TextAsset;
        if (dataAsset == null)
            return;
        Dictionary<string, object> arr = dataAsset.text.dictionaryFromJson();
        if (arr == null)
            return;
        foreach (KeyValuePair<string, object> item in arr)
        {
            TrackSegment segment = new TrackSegment();
            segment.Name = item.Key;
            foreach (object piece in (List<object>)item.Value)
                segment.Pieces.Add((TrackPiece.PieceType)System.Enum.Parse(typeof(TrackPiece.PieceType), (string)piece));
            SegmentDictionary.Add(segment.Name, segment);
        }
    }
}
