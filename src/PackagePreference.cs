/// <summary>
/// Package preferences, with Default as the single value.
/// </summary>
public enum PackagePreference {
    Default
}
