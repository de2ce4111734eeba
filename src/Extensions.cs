/*
 * Gives an item's display name, falling back to its Name when DisplayName is null or empty.
 */
using UltimateSurvival;
public static class Extensions
{
    public static string GetDisplayName(this SavableItem item)
    {
        string displayName = item.ItemData.DisplayName;
        if (string.IsNullOrEmpty(displayName)) displayName = item.Name;
        return displayName;
    }
}
