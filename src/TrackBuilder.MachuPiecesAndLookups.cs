/*
 * Builds the track piece catalogue for one themed set and answers lookups against it.
 * PopulateMachuPieceTypes creates one TrackPieceTypeDefinition per piece type and adds it to the
 * shared PieceTypes dictionary, keyed by the definition's TrackType. The getters read PieceTypes,
 * or the per-index tables in allPieceTypes when those exist, and at index 0 fall back to the
 * balloon and tunnel tables. DeletePieceTypes removes entries from PieceTypes and then rebuilds
 * AvailablePieceTypes and pieceTypesLookupArray from what remains, so those two stay in step with
 * the dictionary only after it runs.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class TrackBuilder : MonoBehaviour
{
	/// <summary>
	/// Each block creates a new definition, sets its category, environment values, difficulty,
	/// flags and neighbour lists, registers one or more variation names, and then adds it to
	/// PieceTypes under its TrackType. Dictionary.Add throws ArgumentException when a key is
	/// already present. Calling this method twice on the same dictionary fails at the first block,
	/// as does giving two blocks the same TrackType. The blocks fall into three groups by
	/// Environment value: 0 for the open track, then 2 for the mine pieces and 1 for the forest
	/// pieces.
	/// </summary>
	private void PopulateMachuPieceTypes()
	{
		// The dictionary keeps a reference to each definition, not a copy, so every block must
		// start with a fresh instance. Changing tpType again without new would alter the entry
		// that was already added.
		TrackPieceTypeDefinition tpType;

		//Straight
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPStraightFlat;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.DifficultyLevel = 0;
		// Every variation in this method passes 0 as the second argument, except the mine ledge
		// middle pieces further down.
		tpType.AddVariation("straight_a", 0);
		tpType.AddVariation("straight_b", 0);
		tpType.AddVariation("straight_d", 0);
		// A single type can list variation names that follow different naming patterns; all four
		// are registered under kTPStraightFlat.
		tpType.AddVariation("straight_organic_c", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Straight-Clean
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPStraightFlatIntro;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.DifficultyLevel = 0;
		// The intro straight reuses the straight_a variation of kTPStraightFlat but is flagged out
		// of regular rotation. That flag is the only property that separates the two, apart from
		// the variation list.
		tpType.AllowInRegularRotation = false;
		tpType.AddVariation("straight_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);

		//Straight-plains
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPStraight;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("straight_organic_a", 0);
		tpType.AddVariation("straight_organic_b", 0);
		tpType.AddVariation("hill_a", 0);
		tpType.AddVariation("hill_b", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Curve
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPCurveLeft;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		// IsCurve is set only on the curve types here and on the three mine curves. Left and right
		// curves are separate types, each with its own pair of variations.
		tpType.IsCurve = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("curve_a", 0);
		tpType.AddVariation("curve_c", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPCurveRight;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsCurve = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("curve_b", 0);
		tpType.AddVariation("curve_d", 0);
		
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Bridge
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPBridge;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.DifficultyLevel = 0;
		// Only some types set SelectionOdds. Among the types that do, the bridge has the lowest
		// value at .1; the others range from .2 to .75.
		tpType.SelectionOdds = .1f;
		tpType.AddVariation("bridge_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Jump Over
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPJumpOver;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		// Four differently named pieces are grouped under one jump-over type, so a pick of this
		// type can produce any of them.
		tpType.IsJumpOver = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("jump_over_a", 0);
		tpType.AddVariation("gap_small_a", 0);
		tpType.AddVariation("bridge_gap_a", 0);
		tpType.AddVariation("curve_water_a", 0);
		
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Jump Over Long
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPJumpOverLong;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsJumpOver = true;
		// The long gap has difficulty 2 and the short jump over has difficulty 0. DifficultyLevel
		// values in this method run from 0 to 3.
		tpType.DifficultyLevel = 2;
		tpType.AddVariation("gap_large_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Slide Under
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPSlideUnder;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsSlideUnder = true;
		// The PostPieces entry names kTPStraightFlat as a type to follow the slide-under piece.
		// That type is registered at the top of this method.
		tpType.PostPieces.Add(TrackPiece.PieceType.kTPStraightFlat);
		tpType.DifficultyLevel = 1;
		tpType.SelectionOdds = .75f;
		tpType.AddVariation("slide_under_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Jump Or Slide
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPJumpOrSlide;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsJumpOver = true;
		// Both the jump and slide flags are set, so this type matches either kind of obstacle
		// check that reads these flags.
		tpType.IsSlideUnder=true;
		tpType.DifficultyLevel = 2;
		tpType.AddVariation("jump_or_slide_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Trip
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPStumble;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsStumble = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("stumble_a", 0);
		tpType.AddVariation("stumble_b", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Turn Left
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPTurnLeft;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsTurnLeft = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("turn_left_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Turn Right
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPTurnRight;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsTurnRight = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("turn_right_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);

		//Junction
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPTJunction;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		// The junction sets both turn flags plus IsJunction. AfterJunctionPiece names the straight
		// type tied to the junction; the mine and forest junctions name their own straights
		// instead.
		tpType.IsTurnLeft = true;
		tpType.IsTurnRight = true;
		tpType.IsJunction = true;
		tpType.AfterJunctionPiece = TrackPiece.PieceType.kTPStraightFlat;
		tpType.DifficultyLevel = 1;
		tpType.AddVariation("junction_a", 0);
		tpType.AddVariation("junction_b", 0);
		tpType.SelectionOdds = .75f;
		
		PieceTypes.Add(tpType.TrackType, tpType);
		
		// Environment Set Junction
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPEnvSetJunction;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsTurnLeft = true;
		tpType.IsTurnRight = true;
		tpType.IsJunction = true;
		tpType.AfterJunctionPiece = TrackPiece.PieceType.kTPStraightFlat;
		tpType.DifficultyLevel = 1;
		// This junction copies the kTPTJunction flags, but it cannot be picked while fast
		// travelling and sets no SelectionOdds. Its PrePieces name two fields straight types
		// instead.
		tpType.AllowWhenFastTravelling = false;
		tpType.AddVariation("envset_junction_a", 0);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPFieldsStraightFlat);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPFieldsStraight);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Upstairs
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPUpStairsStart;
		// A compound start names its middle and end types and the allowed number of middles. For
		// the stairs that is 1 to 3, so a run of one start, the middles and one end would span 3
		// to 5 pieces. The middle and end types named here are registered in the next two blocks
		// with the matching Middle and End categories.
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceStart;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.CompoundPieceMiddleType = TrackPiece.PieceType.kTPUpStairsMiddle;
		tpType.CompoundPieceEndType = TrackPiece.PieceType.kTPUpStairsEnd;
		tpType.CompoundPieceMinMiddleCount = 1;
		tpType.CompoundPieceMaxMiddleCount = 3;
		tpType.IsStairs = true;
		tpType.DifficultyLevel = 0;
		tpType.SelectionOdds = .3f;
		tpType.PostPieces.Add(TrackPiece.PieceType.kTPStraightFlat);
		tpType.AddVariation("stairs_up_start_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPUpStairsMiddle;
		// Middle and end pieces carry no compound fields of their own; only the start definition
		// links the three together.
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceMiddle;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsStairs = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("stairs_up_middle_a", 0);
		tpType.AddVariation("stairs_up_middle_b", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPUpStairsEnd;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceEnd;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsStairs = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("stairs_up_end_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		// Zip line
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPZipLine;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsZipLine = true;
		tpType.DifficultyLevel = 3;
		tpType.SelectionOdds = .5f;
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPStraightFlat);
		tpType.PostPieces.Add(TrackPiece.PieceType.kTPStraightFlat);
		tpType.AddVariation("zipline_a", 0);
		tpType.AddVariation("zipline_b", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Ledge Left
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPLedgeLeftStart;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceStart;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.CompoundPieceMiddleType = TrackPiece.PieceType.kTPLedgeLeftMiddle;
		tpType.CompoundPieceEndType = TrackPiece.PieceType.kTPLedgeLeftEnd;
		// Ledges allow 4 to 10 middle pieces, compared with 1 to 3 for the stairs. The left and
		// right ledge groups are set up the same way except for their flags and variation names.
		tpType.CompoundPieceMinMiddleCount = 4;
		tpType.CompoundPieceMaxMiddleCount = 10;
		tpType.IsLedgeLeft = true;
		tpType.DifficultyLevel = 3;
		tpType.AddVariation("ledge_start_left_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPLedgeLeftMiddle;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceMiddle;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsLedgeLeft = true;
		tpType.DifficultyLevel = 3;
		tpType.AddVariation("ledge_left_a", 0);
		tpType.AddVariation("ledge_left_b", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPLedgeLeftEnd;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceEnd;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsLedgeLeft = true;
		tpType.DifficultyLevel = 3;
		tpType.AddVariation("ledge_end_left_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		
		//Ledge Right
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPLedgeRightStart;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceStart;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.CompoundPieceMiddleType = TrackPiece.PieceType.kTPLedgeRightMiddle;
		tpType.CompoundPieceEndType = TrackPiece.PieceType.kTPLedgeRightEnd;
		tpType.CompoundPieceMinMiddleCount = 4;
		tpType.CompoundPieceMaxMiddleCount = 10;
		tpType.IsLedgeRight = true;
		tpType.DifficultyLevel = 3;
		tpType.AddVariation("ledge_start_right_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPLedgeRightMiddle;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceMiddle;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsLedgeRight = true;
		tpType.DifficultyLevel = 3;
		tpType.AddVariation("ledge_right_a", 0);
		tpType.AddVariation("ledge_right_b", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPLedgeRightEnd;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceEnd;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 0;
		tpType.IsLedgeRight = true;
		tpType.DifficultyLevel = 3;
		tpType.AddVariation("ledge_end_right_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Mines-Level 2
		//entrance
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineEntrance;
		// The mine entrance opens an environment transition with Environment 2, and its PrePieces
		// ask for a flat straight in front of it. The mine exit below closes the transition with
		// the matching End category.
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentTransitionStart;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 3;
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPStraightFlat);
		tpType.AddVariation("mine_entrance_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//straight
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineStraight;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("mine_straight_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//exit
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineExit;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentTransitionEnd;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 0;
		// The exit lists three mine straights before it and two flat straights after it, so its
		// neighbours change from mine track to open track.
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PostPieces.Add(TrackPiece.PieceType.kTPStraightFlat);
		tpType.PostPieces.Add(TrackPiece.PieceType.kTPStraightFlat);
		
		tpType.AddVariation("mine_exit_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineCurve;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsCurve = true;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 0;
		// The mine curve asks for two mine straights on each side, while the separate left and
		// right mine curves set no neighbours.
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PostPieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PostPieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.SelectionOdds = .2f;
		tpType.AddVariation("mine_curve_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);

		// left
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineCurveLeft;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsCurve = true;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 0;
		tpType.SelectionOdds = .4f;
		tpType.AddVariation("mine_curve_d", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		// right
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineCurveRight;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsCurve = true;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 0;
		tpType.SelectionOdds = .4f;
		tpType.AddVariation("mine_curve_c", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//junction
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineJunction;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsTurnLeft = true;
		tpType.IsTurnRight = true;
		tpType.IsJunction = true;
		// AfterJunctionPiece is the mine straight, so the track after this junction keeps the mine
		// style and does not switch back to kTPStraightFlat.
		tpType.AfterJunctionPiece = TrackPiece.PieceType.kTPMineStraight;
		tpType.DifficultyLevel = 1;
		tpType.SelectionOdds = .75f;
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.SelectionOdds = .4f;
		tpType.AddVariation("mine_junction_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//slidedown
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineSlideUnder;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.IsMine = true;
		tpType.DifficultyLevel = 2;
		tpType.SelectionOdds = .75f;
		tpType.IsSlideUnder = true;
		tpType.AddVariation("mine_duck_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//ledge left
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineLedgeLeftStart;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceStart;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		// The mine ledges need three mine straights before them and allow up to 12 middles,
		// compared with 10 for the open-track ledges.
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.CompoundPieceMiddleType = TrackPiece.PieceType.kTPMineLedgeLeftMiddle;
		tpType.CompoundPieceEndType = TrackPiece.PieceType.kTPMineLedgeLeftEnd;
		tpType.CompoundPieceMinMiddleCount = 4;
		tpType.CompoundPieceMaxMiddleCount = 12;
		tpType.IsLedgeLeft = true;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 3;
		tpType.AddVariation("mine_ledge_left_start_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineLedgeLeftMiddle;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceMiddle;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsLedgeLeft = true;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 0;
		// These middle pieces are the only ones in this method that pass non-zero second
		// arguments: .65 and .45 on the left, and .65 and .35 on the right.
		tpType.AddVariation("mine_ledge_left_a", .65f);
		tpType.AddVariation("mine_ledge_left_b", .45f);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineLedgeLeftEnd;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceEnd;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsLedgeLeft = true;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("mine_ledge_left_end_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		
		//ledge right
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineLedgeRightStart;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceStart;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.PrePieces.Add(TrackPiece.PieceType.kTPMineStraight);
		tpType.CompoundPieceMiddleType = TrackPiece.PieceType.kTPMineLedgeRightMiddle;
		tpType.CompoundPieceEndType = TrackPiece.PieceType.kTPMineLedgeRightEnd;
		tpType.CompoundPieceMinMiddleCount = 4;
		tpType.CompoundPieceMaxMiddleCount = 12;
		tpType.IsLedgeRight = true;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 3;
		tpType.AddVariation("mine_ledge_right_start_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineLedgeRightMiddle;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceMiddle;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsLedgeRight = true;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("mine_ledge_right_a", .65f);
		tpType.AddVariation("mine_ledge_right_b", .35f);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPMineLedgeRightEnd;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryCompoundPieceEnd;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 2;
		tpType.IsLedgeRight = true;
		tpType.IsMine = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("mine_ledge_right_end_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		
		//Forest-Level 3
		//entrance
		tpType = new TrackPieceTypeDefinition();
		// The forest group uses Environment 1 even though it is declared after the mine group. The
		// order of the blocks makes no difference to lookups, because entries are keyed by type.
		tpType.TrackType = TrackPiece.PieceType.kTPForestEntrance;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentTransitionStart;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 1;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("forest_entrance_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//exit
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPForestExit;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryEnvironmentTransitionEnd;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 1;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("forest_exit_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);

		//straight
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPForestStraight;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 1;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("forest_straight_a", 0);
		tpType.AddVariation("forest_straight_b", 0);
		tpType.AddVariation("forest_hill_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);

		//Turn Left
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPForestTurnLeft;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 1;
		tpType.IsTurnLeft = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("forest_turn_left_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//Turn Right
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPForestTurnRight;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 1;
		tpType.IsTurnRight = true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("forest_turn_right_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//junction
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPForestJunction;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 1;
		tpType.IsTurnLeft = true;
		tpType.IsTurnRight = true;
		tpType.IsJunction = true;
		// The forest junction continues with a forest straight, following the same pattern as the
		// mine junction.
		tpType.AfterJunctionPiece = TrackPiece.PieceType.kTPForestStraight;
		tpType.DifficultyLevel = 1;
		tpType.SelectionOdds = .75f;
		tpType.AddVariation("forest_junction_a", 0);
		tpType.AddVariation("forest_junction_b", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//slidedown
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPForestSlideUnder;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 1;
		// The forest slide-under asks for a forest straight after it, where the open-track
		// slide-under asks for a flat straight.
		tpType.PostPieces.Add(TrackPiece.PieceType.kTPForestStraight);
		tpType.DifficultyLevel = 2;
		tpType.IsSlideUnder = true;
		tpType.AddVariation("forest_slide_under_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//jumpover
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPForestJumpOver;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 1;
		tpType.IsJumpOver = true;
		tpType.DifficultyLevel = 1;
		tpType.AddVariation("forest_jump_over_a", 0);
		tpType.AddVariation("forest_river_a", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
		
		//forestTrip
		tpType = new TrackPieceTypeDefinition();
		tpType.TrackType = TrackPiece.PieceType.kTPForestStumble;
		tpType.TrackCategory = TrackPieceTypeCategory.kTrackPieceCategoryNormal;
		tpType.EnvironmentSet = 0;
		tpType.Environment = 1;
		tpType.IsStumble= true;
		tpType.DifficultyLevel = 0;
		tpType.AddVariation("forest_stumble_a", 0);
		tpType.AddVariation("forest_stumble_b", 0);
		PieceTypes.Add(tpType.TrackType, tpType);
	}

	// Use this for initialization
	void Start() {
		// Awake has already set SharedInstance; this sets it again.
		SharedInstance = this;
	}

	/// <summary>
	/// Returns null for a type that is not in PieceTypes instead of letting the indexer throw, so
	/// callers must check the result for null.
	/// </summary>
	public TrackPieceTypeDefinition GetTypesFromTrackType(TrackPiece.PieceType trackType) {
		if (PieceTypes.ContainsKey(trackType))
			return PieceTypes[trackType];
		else
			return null;
	}
	/// <summary>
	/// When allPieceTypes has not been set, this behaves exactly like GetTypesFromTrackType and
	/// ignores index. When it has been set, index selects one of its dictionaries.
	/// </summary>
	public TrackPieceTypeDefinition GetTypesFromTrackTypeAndIndex(TrackPiece.PieceType trackType, int index) {
		if (allPieceTypes == null)
		{
			if (PieceTypes.ContainsKey(trackType))
				return PieceTypes[trackType];
			else
				return null;
		}
		
		// The index is used without a range check, so it must be a valid position in
		// allPieceTypes.
		if (allPieceTypes[index].ContainsKey(trackType))
			return allPieceTypes[index][trackType];
		else{
			// Only table 0 falls back, trying the balloon table first and then the tunnel table.
			// For example, with index 0 and a type found only in TunnelPieceTypes, the balloon
			// lookup returns null and the tunnel definition is returned. With index 1 the same
			// miss returns null. A type present in both fallback tables resolves to the balloon
			// one.
			if (index == 0)
			{
				TrackPieceTypeDefinition fallback = GetTypesFromBalloon(trackType);
				
				
				if (fallback == null)
					fallback = GetTypesFromTunnel(trackType);
				
				return fallback;
			}
			return null;
		}
	}
	public TrackPieceTypeDefinition GetTypesFromTunnel(TrackPiece.PieceType trackType) {
		// A table that was never created is treated like a missing key and gives null.
		if (TunnelPieceTypes == null)
			return null;

		if (TunnelPieceTypes.ContainsKey(trackType))
			return TunnelPieceTypes[trackType];
		else
			return null;
	}
	public TrackPieceTypeDefinition GetTypesFromBalloon(TrackPiece.PieceType trackType) {
		// Same null handling as the tunnel lookup, which lets the index 0 fallback chain call both
		// without any checks of its own.
		if (BalloonPieceTypes == null)
			return null;

		if (BalloonPieceTypes.ContainsKey(trackType))
			return BalloonPieceTypes[trackType];
		else
			return null;
	}

	public List<TrackPiece.PieceType> GetPieceTypesKeys() {
		// Returns a new list, so a caller can loop over it and pass entries to DeletePieceTypes
		// without enumerating PieceTypes while that method removes from it.
		return new List<TrackPiece.PieceType>(PieceTypes.Keys);
	}
	/// <summary>
	/// Removes the given types and then rebuilds both derived tables from whatever remains in
	/// PieceTypes, so it must run after any change to PieceTypes that those tables need to reflect.
	/// </summary>
	public void DeletePieceTypes(List<TrackPiece.PieceType> deletedKeys)
	{
		foreach (TrackPiece.PieceType key in deletedKeys)
		{
			// Keys that are absent are skipped, so listing the same type twice removes it once and
			// the second pass does nothing.
			if (PieceTypes.ContainsKey(key))
				PieceTypes.Remove(key);
		}
		
		if (AvailablePieceTypes != null)
		{
			AvailablePieceTypes = null;
		}
		// The array is sized to the number of remaining definitions, but this method leaves all
		// its entries null.
		AvailablePieceTypes = new TrackPieceTypeDefinition[PieceTypes.Count];
		
		
		// The lookup list gets one slot for every value of the PieceType enum, each filled with
		// null first, so that indexing by a type's integer value works for any type.
		System.Array TrackPieceTypes = System.Enum.GetValues(typeof(TrackPiece.PieceType));
		pieceTypesLookupArray = new List<TrackPieceTypeDefinition>(TrackPieceTypes.Length);
		for (int i = 0;i < TrackPieceTypes.Length; i++)
		{
			pieceTypesLookupArray.Add(null);
		}
		foreach (TrackPiece.PieceType key in PieceTypes.Keys)
		{
			// Each remaining definition is stored at the position given by its enum value; for
			// example, a type whose value is 5 lands in slot 5. Deleted types keep null. This
			// relies on every key's integer value being below the number of enum values, or the
			// list indexer throws.
			pieceTypesLookupArray[(int)key]= PieceTypes[key];
		}
	}
}
