/*
 * The project's tag names. TargetTag also names the child that BagController finds by name.
 */
public class Tags
{
    /// <summary>
    /// Each value must equal a tag set up in the Unity project; Unity throws when FindWithTag or
    /// CompareTag gets a tag that is not defined. The fields are static but not readonly, so a
    /// reassignment changes every later lookup.
    /// </summary>
    public static string CataPultTag = "CataPult";
    public static string ChakramCounterTag = "ChakramCounter";
    public static string ChakramPositionTag = "ChakramPosition";
    public static string ChakramTag = "Chakram";
    public static string ConnectionPartTag = "ConnectionPart";
    public static string DropInPositionTag = "DropInPosition";
    public static string GameManagerTag = "GameManager";
    public static string LoadingTag = "Loading";
    public static string OneInstanceTag = "OneInstance";
    public static string OptionsMenuTag = "OptionsMenu";
    public static string OptionsTag = "Options";
    public static string PauseMenuTag = "PauseMenu";
    public static string SlowDownTag = "SlowDown";
    public static string TargetTag = "Target";
    public static string TerrainMeshTag = "TerrainMesh";
    public static string ThrowingObjectTag = "ThrowingObject";
    public static string TransformToFollowTag = "TransformToFollow";
    public static string WindTag = "Wind";
    public static string WinningItemTag = "WinningItem";
}
