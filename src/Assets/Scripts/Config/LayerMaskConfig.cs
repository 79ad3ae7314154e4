/*
 * Names the project's physics layers and resolves each name to its layer index once, when the
 * class is first used; NameToLayer returns -1 for any name the project does not define.
 */
using UnityEngine;

public static class LayerNames {
	public static string BikeLayerName = "Bike";
	public static string GroundLayerName = "Ground";
	public static string ObstacleLayerName = "Obstacle";
	public static string WaterLayerName = "Water";
	public static string EnvironmentOtherLayerName = "EnvironmentOther";
	public static string TrackRegionLayerName = "TrackRegion"; //Track regions layer
	public static string TrackRegionCheckerLayerName = "TrackRegionChecker";
	public static string CameraModifierLayerName = "CameraModifier";
	public static string PostProcessingLayerName = "PostProcessing";

    /// <summary>
    /// Static initializers run in declaration order, so the name fields must stay above these;
    /// reassigning a name later does not recompute its index.
    /// </summary>
    public static int BikeLayer = LayerMask.NameToLayer( BikeLayerName );
    public static int GroundLayer = LayerMask.NameToLayer( GroundLayerName );
    public static int ObstacleLayer = LayerMask.NameToLayer( ObstacleLayerName );
    public static int WaterLayer = LayerMask.NameToLayer( WaterLayerName );
    public static int EnvironmentOtherLayer = LayerMask.NameToLayer( EnvironmentOtherLayerName );
    public static int TrackRegionLayer = LayerMask.NameToLayer( TrackRegionLayerName );
    public static int TrackRegionCheckerLayer = LayerMask.NameToLayer( TrackRegionCheckerLayerName );
    public static int CameraModifierLayer = LayerMask.NameToLayer( CameraModifierLayerName );
    public static int PostProcessingLayer = LayerMask.NameToLayer( PostProcessingLayerName );
}
