/// <summary>
/// Prompt kinds, with OK as the only one.
/// </summary>
public enum PromptType {
    OK
}
