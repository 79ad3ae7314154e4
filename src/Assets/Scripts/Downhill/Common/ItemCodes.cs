// Integer ids for named mountains and routes (a 100-wide bucket each, by their place in the game configuration) and for route unlocks inside a bucket (time of day * 10 + game mode).
using Pelnevia.Downhill;
using Pelnevia.Downhill.Config;

public static class ItemCodes
{
    public static int GetItemTypeId(string itemTypeName)
    {
        Mountain[] mountains = GameConfig.ActiveConfig.includedMountains;
        for (int i = 0; i < mountains.Length; i++)
        {
            if (itemTypeName.StartsWith(mountains[i].Name))
            {
                return ((i + 1) * 10 + mountains[i].IndexOfTrail(itemTypeName) + 1) * 100;
            }
        }
        return 0;
    }

    public static int GetRowID(string routeName, int gameModeId, int timeOfDay)
    {
        return GetItemTypeId(routeName) + timeOfDay * 10 + gameModeId;
    }

    public static void GetTimeTrialBucket(int rowId, ref int gameModeId, ref int timeOfDay)
    {
        gameModeId = rowId % 10;
        timeOfDay = rowId % 100 / 10;
    }
}
