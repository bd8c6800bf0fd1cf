using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;
using System.IO;
using Assets.Scripts.LorleNex;

public partial class TrackBuilder : MonoBehaviour
{
	// this is the only place where this shared instance is allowed to be accessed, by anyone else.
	public static TrackBuilder SharedInstance;

    public TrackSegment DebugTrackSegment = null;

    #region environment pieces
    public Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition>[] allPieceTypes = null;

    // copy of allpieceTypes
    public static Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition> PieceTypes = null;

    public Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition> TunnelPieceTypes;
    public Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition> BalloonPieceTypes;

    private List<TrackPieceTypeDefinition> pieceTypesLookupArray; // hacky way to avoid dictionary lookup, as this is accessed frequently
    private TrackPieceTypeDefinition[] AvailablePieceTypes;
    #endregion

    public const int TunnelTransitionEnvironmentSetId = 10;

    // not equal to Environment.kTrackTransitionNormal, because some of these pieces are specific to entering/leaving an environment set.
    public int CurrentEnvironmentSetId
        {
        get
            {
            // based on what the player previously selected in the character menu / or what's set in the Options menu's debug page
           if (EnvironmentSetManager.SharedInstance)
			return EnvironmentSetManager.SharedInstance.CurrentEnvironmentSet.SetId; 
                 else
				{
                // The saved set acts only as the default. The "starting-envset" setting overrides
                // it when present.
                int eSetId = GameProfile.SharedInstance.Player.savedEnvSet;
                return Settings.GetInt("starting-envset", eSetId);
				}
            }
        }

    public System.Collections.Generic.List<TrackPiece.PieceType> PieceHistory = new System.Collections.Generic.List<TrackPiece.PieceType>();
    public System.Collections.Generic.List<TrackPiece.PieceType> QueuedPiecesToAdd = new System.Collections.Generic.List<TrackPiece.PieceType>();

    #region
    public int ActiveJunctions = 0;
    public int MaxActiveJunctions = 0;
    public int MaxJunctions = 1;
    /// <summary>
    /// Nothing in this class reads this value.
    /// </summary>
    private float TrackSegmentChance = 0.0f;

    public float MinDistanceBetweenTurns = 30;
    public float MaxDistanceBetweenTurns = 60;

    public float MinDistanceBetweenObstacles = 20;
    public float MaxDistanceBetweenObstacles = 40;
    public float MinDistanceAfterTurnForObstacle = 5; // distance from the last turn before an obstacle will be added

    public float MinDistanceBetweenBalloons = 900;

    public float MinDistanceBetweenEnvSetJunctions = 900;


    public float DistanceToTurnSection = 1000;                              // The distance we place the fast turn section from
    public float DistanceToTurnSectionEnd = 100; 
    public float MinDistanceBetweenTrackPieces = 250;

    public bool AllowTurns = false;
    public bool AllowObstacles = false;

    public int MaxTrackPieceDifficulty = 5;
    public bool IsFastTurnSection = false;                                  // True if we are 'in a turn section', false otherwise.
    public bool AllowTurnAfterObstacle = false;
    public int MaxBackToBackObstacles = 2;
    public float DoubleObstaclePercent = 0.0f;
    public float MaxZiplineForce = 2000.0f;			// cap our total zip line force at this amount
    public float ZiplinePerSegmentForce = 100.0f;	// zip line force per segment in the zipline
    #endregion

    protected static Notify notify = null;

    void Awake()
    {
        // The shared instance is set before the pieces are built, so code run during the build can
        // already reach it.
        SharedInstance = this;

        notify = new Notify(this.GetType().Name);
        PopulatePieceTypes();
    }

	// missing from here is all the TPUnique type pieces, which are scene specific, so will need to be added on demand.
	private void PopulatePieceTypes()
	{
		// PieceTypes is static, so it is shared by every instance. It is rebuilt from scratch on
		// each Awake.
		if (PieceTypes != null)
			{
			PieceTypes = null;
			}

		PieceTypes = new Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition>();

        // The tunnel and balloon dictionaries must exist before PopulateEnvironmentSetPieces,
        // because ChooseCurrentPieces merges them in under the same settings.
        if (Settings.GetBool("allow-environment-set-transition", true))
		    PopulateTunnelTransitionPieceTypes();

        if (Settings.GetBool("balloon-enabled", true))
            PopulateBalloonPieceTypes();

        PopulateEnvironmentSetPieces(CurrentEnvironmentSetId);

        TrackSegment.PopulateSegmentDictionary();
    }

    void SetPoulateEnvironmentPieces(Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition> curPieceTypes)
    {
        foreach (KeyValuePair<TrackPiece.PieceType, TrackPieceTypeDefinition> e in curPieceTypes)
        {
            TrackBuilder.PieceTypes.Add(e.Key, e.Value);
        }
    }

    public void PopulateEnvironmentSetPieces(int SetId)
	{
        if (Settings.GetBool("envset-junction", false))
        {
            // One slot per scene in HLSetting. Slots for None stay null; a slot whose file is
            // missing holds an empty table.
            allPieceTypes = new Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition>[HLSetting.Instacne.envCount];

            for (int i = 0; i < allPieceTypes.Length; i++ )
            {
                switch (HLSetting.Instacne.scenes[i])
                {
                    case HLSetting.Environment.None: break;
                    case HLSetting.Environment.WhimsyWoodsId:
                        if (LoadFile("ww", ref allPieceTypes[i], true))
                        {
                            Debug.Log("ww Load success");
                        }
                        break;
                    case HLSetting.Environment.DarkForestId:
                        if (LoadFile("df", ref allPieceTypes[i], true))
                        {
                            Debug.Log("df Load success");
                        }
                        break;
                    case HLSetting.Environment.YellowBrickRoadId:
                        if (LoadFile("ybr", ref allPieceTypes[i], true))
                        {
                            Debug.Log("ybr Load success");
                        }
                        break;
                    case HLSetting.Environment.EmeraldCityId:
                        if (LoadFile("ec", ref allPieceTypes[i], true))
                        {
                            Debug.Log("ec Load success");
                        }
                        break;
                }
            }         
        }
        else
        {
            // Only ids 1 to 4 load a file. Any other id leaves PieceTypes without environment
            // pieces, holding only the tunnel and balloon pieces merged in afterwards.
            switch (SetId)
            {
                default: break;
                case (int)HLSetting.Environment.WhimsyWoodsId:
                    if (LoadFile("ww", ref PieceTypes, true))
                    {
                        Debug.Log("ww Load success");
                    }

                    break;
                case (int)HLSetting.Environment.DarkForestId:
                    if (LoadFile("df", ref PieceTypes, true))
                    {
                        Debug.Log("df Load success");
                    }
                    break;
                case (int)HLSetting.Environment.YellowBrickRoadId:
                    if (LoadFile("ybr", ref PieceTypes, true))
                    {
                        Debug.Log("ybr Load success");
                    }
                    break;
                case (int)HLSetting.Environment.EmeraldCityId:
                    if (LoadFile("ec", ref PieceTypes, true))
                    {
                        Debug.Log("ec Load success");
                    }        
                    break;

            }
        }

        // This merge runs after the environment load, so tunnel and balloon pieces are added on
        // top of the set's pieces. If a loaded file already holds one of those types,
        // Dictionary.Add throws on the duplicate key.
        ChooseCurrentPieces(CurrentEnvironmentSetId);

        // these must be called only after all pieces are initialized.
        if (AvailablePieceTypes != null)
        {
            AvailablePieceTypes = null;
        }
        AvailablePieceTypes = new TrackPieceTypeDefinition[TrackBuilder.PieceTypes.Count];

        var names = Enum.GetValues(typeof(TrackPiece.PieceType));
        pieceTypesLookupArray = new List<TrackPieceTypeDefinition>(names.Length);
        // Pre-filling with null makes every enum index valid, so direct reads never throw even for
        // types that were not loaded.
        for(int i=0;i<names.Length; i++)
            pieceTypesLookupArray.Add(null);

        foreach (var tptd in TrackBuilder.PieceTypes.Keys)
        {
            // Each key's enum value indexes the list directly, so the list is sized to the full
            // enum and types with no definition stay null.
            pieceTypesLookupArray[(int)tptd] = TrackBuilder.PieceTypes[tptd];
        }
    }

    public void ChooseCurrentPieces(int setId)
    {
        if (Settings.GetBool("envset-junction", false))
        {
            // Cleared rather than replaced, so anything holding a reference to PieceTypes sees the
            // new contents.
            if (PieceTypes == null)
                PieceTypes = new Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition>();
            else
                PieceTypes.Clear();

            int id = 0;
            // Searching backwards means that if a set id appears in more than one scene slot, the
            // highest index wins. If no slot matches, id stays 0 and the first slot's pieces are
            // used.
            for (int i = HLSetting.Instacne.envCount - 1; i >= 0; i--)
            {
                if ((int)HLSetting.Instacne.scenes[i] == setId)
                {
                    id = i;
                    break;
                }
            }


            // allPieceTypes[id] is null when that slot is None, and enumerating it would then
            // throw.
            foreach (KeyValuePair<TrackPiece.PieceType, TrackPieceTypeDefinition> e in allPieceTypes[id])
            {
                PieceTypes.Add(e.Key, e.Value);
            }
        }

        if (Settings.GetBool("allow-environment-set-transition", true))
        {
            // Both this loop and the balloon one below need the matching Populate call to have run
            // first under the same setting. Otherwise TunnelPieceTypes or BalloonPieceTypes is
            // null.
            foreach (KeyValuePair<TrackPiece.PieceType, TrackPieceTypeDefinition> e in TunnelPieceTypes)
            {
                PieceTypes.Add(e.Key, e.Value);
            }
        }

        if (Settings.GetBool("balloon-enabled", true))
        {
            foreach (KeyValuePair<TrackPiece.PieceType, TrackPieceTypeDefinition> e in BalloonPieceTypes)
            {
                PieceTypes.Add(e.Key, e.Value);
            }
        }

    }



    /// <summary>
    /// Load the the piece configuration.
    /// </summary>
    /// <param name="code">Code is the one in the file name"ex default: dat", 'ybr: Yellowbrick road'</param>
    public static bool LoadFile(string code, ref Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition> pieceTypes, bool overLoad)
    { 
        string path = "OZGameData/EnvironmentTrackPieceSet/" + code;
        // When overLoad is false, the caller's dictionary is filled as is, so it must already
        // exist, and keys already in it cause Add to throw.
        if (overLoad)
        {
            if (pieceTypes != null)
                pieceTypes.Clear();
            else
                pieceTypes = new Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition>();
        }
        // Resources.Load takes the path without the file extension, under a Resources folder.
        // SaveFile writes the same path with ".txt" added.
        TextAsset dataAsset = Resources.Load(path) as TextAsset;
        // Returning false here leaves the dictionary empty, or as it was when overLoad is false.
        if (dataAsset == null)
            return false;
        Dictionary<string, object> arr = Json.Deserialize(dataAsset.text) as Dictionary<string, object>;
        if (arr == null)
            return false;
        
        // Each value is itself a JSON string that holds one piece definition. The outer key is not
        // used; the piece's own TrackType becomes the key.
        foreach (KeyValuePair<string, object> item in arr)
        {
            TrackPieceTypeDefinition piceTrackDefinition = new TrackPieceTypeDefinition();
            piceTrackDefinition.SetDataFromDictionary((string)(item.Value));
            // If two entries decode to the same TrackType, Add throws and the load stops part way,
            // leaving a partly filled dictionary.
            pieceTypes.Add(piceTrackDefinition.TrackType, piceTrackDefinition);
        }
        return true;
    }

    public static bool SaveFile(string code)
    {
        // Application.dataPath points at the project Assets folder in the editor, so this writes
        // into the source Resources folder.
        string path = Application.dataPath + "/Resources/OZGameData/EnvironmentTrackPieceSet/" + code + ".txt";

        Dictionary<string, object> arr = new Dictionary<string, object>();
        Debug.Log(TrackBuilder.PieceTypes);
        foreach (KeyValuePair<TrackPiece.PieceType, TrackPieceTypeDefinition> item in TrackBuilder.PieceTypes)
        {
            // Keys are enum names, and values are the per-piece JSON strings that LoadFile reads
            // back.
            arr.Add(item.Key.ToString(), item.Value.ToJson());
        }
        string json = Json.Serialize(arr);
        // Write to File 
        bool ret = true;
        try
        {
            using (StreamWriter outputFile = File.CreateText(path))
            {
                outputFile.WriteLine(json);
                // The using block already closes the writer. This extra Close does no harm.
                outputFile.Close();
            }
        }
        catch (Exception e)
        {
            // A write failure is logged and reported through the false return value.
            Debug.LogError("SaveFile " + code + ": " + e);
            ret = false;
        }
        return ret;
    }

    public void FixupForTransitionExit()
    {
        // this must be called only after all pieces are initialized.
        if (AvailablePieceTypes != null)
        {
            AvailablePieceTypes = null;
        }

        // The array is sized to the current piece count and starts with all null entries.
        AvailablePieceTypes = new TrackPieceTypeDefinition[TrackBuilder.PieceTypes.Count];

    }

    private void PopulateBalloonPieceTypes()
    {
        BalloonPieceTypes = new Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition>();

        TrackPieceTypeDefinition piece = new TrackPieceTypeDefinition();

        // these strings MUST appear in the Prefab
        piece = new TrackPieceTypeDefinition();
        piece.TrackType = TrackPiece.PieceType.kTPBalloonEntrance;
        piece.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentTransitionStart;
        // The entrance and exit take the current set id at the time this runs, which is during
        // Awake.
        piece.EnvironmentSet = CurrentEnvironmentSetId;
        piece.Environment = 9;
        piece.DifficultyLevel = 9;

        piece.IsBalloon = true;

        // Zero odds together with AllowInRegularRotation false mean the entrance is only placed on
        // purpose, never by random selection.
        piece.SelectionOdds = 0;

        piece.AddVariation("oz_bc_entrance_a", 0);
        piece.AllowInRegularRotation = false;
        this.BalloonPieceTypes.Add(piece.TrackType, piece);

        piece = new TrackPieceTypeDefinition();
        piece.TrackType = TrackPiece.PieceType.kTPBalloonExit;
        piece.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentTransitionEnd;
        piece.EnvironmentSet = CurrentEnvironmentSetId;
        piece.Environment = 9;
        piece.DifficultyLevel = 0;

        // for when the player falls OUT of the balloon:

        piece.PostPieces.Add(TrackPiece.PieceType.kTPBalloonFall);

        piece.IsBalloon = true;

        piece.AddVariation("oz_bc_exit_a", 0);

        // these last 2 are optional, but show what happens to the player when the balloon pops (because they reached the end of the level) so they hit the ground.
        piece.PrePieces.Add(TrackPiece.PieceType.kTPBalloonStraightShort); // this didn't look like enough in the UX test
        piece.PrePieces.Add(TrackPiece.PieceType.kTPBalloonStraightShort);
        this.BalloonPieceTypes.Add(piece.TrackType, piece);

        piece = new TrackPieceTypeDefinition();
        piece.TrackType = TrackPiece.PieceType.kTPBalloonStraight;
        piece.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
        // After a cloud junction on this piece, the track goes on either with a fall or with a
        // short straight.
        piece.AlternateAfterJunctionPiece = TrackPiece.PieceType.kTPBalloonStraightShort;
        piece.AfterJunctionPiece = TrackPiece.PieceType.kTPBalloonFall;
        piece.IsCloudsJunction = true;
        piece.EnvironmentSet = CurrentEnvironmentSetId;
        piece.Environment = 9;
        piece.DifficultyLevel = 0;
        piece.IsBalloon = true;
        piece.AddVariation("oz_bc_balloon_straight_a", 0);
        this.BalloonPieceTypes.Add(piece.TrackType, piece);

        piece = new TrackPieceTypeDefinition();
        piece.TrackType = TrackPiece.PieceType.kTPBalloonStraightShort;
        piece.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;

        piece.IsCloudsJunction = false;
        piece.EnvironmentSet = CurrentEnvironmentSetId;
        piece.Environment = 9;
        piece.DifficultyLevel = 0;
        piece.IsBalloon = true;
        piece.AddVariation("oz_bc_balloon_straight_short_a", 0);
        this.BalloonPieceTypes.Add(piece.TrackType, piece);
    }
    private void PopulateTunnelTransitionPieceTypes()
	{
		// The tunnel entrance is followed by three middle pieces, then the exit.
		TunnelPieceTypes = new Dictionary<TrackPiece.PieceType, TrackPieceTypeDefinition>();

        TrackPieceTypeDefinition piece;

        // these strings MUST appear in the Prefab
        piece = new TrackPieceTypeDefinition();
        piece.TrackType = TrackPiece.PieceType.kTPTransitionTunnelEntrance;
        piece.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentSetTransitionStart;
		piece.EnvironmentSet = CurrentEnvironmentSetId;
        piece.Environment = 0;
        piece.DifficultyLevel = 0;
        piece.IsTransitionTunnel = true;
                
        piece.AddVariation("oz_tt_entrance_a", 0); 
		
        piece.PrePieces.Add(TrackPiece.PieceType.kTPBeforeTunnelTransitionEntrance);
        piece.PostPieces.Add(TrackPiece.PieceType.kTPTransitionTunnelMiddle);
        piece.PostPieces.Add(TrackPiece.PieceType.kTPTransitionTunnelMiddle);
        piece.PostPieces.Add(TrackPiece.PieceType.kTPTransitionTunnelMiddle);
        this.TunnelPieceTypes.Add(piece.TrackType, piece);

		piece = new TrackPieceTypeDefinition();
        piece.TrackType = TrackPiece.PieceType.kTPTransitionTunnelExit;

        piece.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentSetTransitionEnd;
		// must be blank
		piece.EnvironmentSet = -1;
        piece.Environment = 0;
        piece.DifficultyLevel = 0;
        piece.IsTransitionTunnel = true;
        piece.AllowInRegularRotation = false;

        piece.AddVariation("oz_tt_exit_a", 0);
        piece.PostPieces.Add(TrackPiece.PieceType.kTPAfterTunnelTransitionExit);
        
        // hardcoded path back to 'flat' track, this would be just a starting straightaway segment of the new track environment this is transisioning to.
        piece.PostPieces.Add(TrackPiece.PieceType.kTPStraightFlatIntro);
        piece.PostPieces.Add(TrackPiece.PieceType.kTPStraightFlatIntro);
        this.TunnelPieceTypes.Add(piece.TrackType, piece);

        piece = new TrackPieceTypeDefinition();
        piece.TrackType = TrackPiece.PieceType.kTPTransitionTunnelMiddle;
        piece.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;

        // this one is unique between all environment sets.
		piece.EnvironmentSet = TunnelTransitionEnvironmentSetId;
        piece.Environment = 0;
        piece.DifficultyLevel = 0;
        piece.IsTransitionTunnel = true;

        piece.AddVariation("oz_tt_slightleft_down_a", 0);
        this.TunnelPieceTypes.Add(piece.TrackType, piece);

        piece = new TrackPieceTypeDefinition();
        piece.TrackType = TrackPiece.PieceType.kTPTransitionTunnelMiddle2;
        piece.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;

        // this one is unique between all environment sets.
        piece.EnvironmentSet = TunnelTransitionEnvironmentSetId;
        piece.Environment = 0;
        piece.DifficultyLevel = 0;
        piece.IsTransitionTunnel = true;

        piece.AddVariation("oz_tt_slightright_up_a", 0);
        this.TunnelPieceTypes.Add(piece.TrackType, piece);
    }

	// creates piece types for straight pieces, and simpler corners, to enable more easier development with simplified track environment.
	private void PopulateSimplifiedWWPieceTypes()
	{
		TrackPieceTypeDefinition piece = new TrackPieceTypeDefinition();

        piece.TrackType = TrackPiece.PieceType.kTPStraightFlat;
		piece.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		piece.EnvironmentSet = 1;
        piece.Environment = 0;
        piece.DifficultyLevel = 0;
        piece.AddVariation("oz_ww_cliffs_straight_a", 0);
		// This writes straight into the shared PieceTypes, which must already exist. Types that
		// are already present make Add throw.
		PieceTypes.Add(piece.TrackType, piece);

	}

}
