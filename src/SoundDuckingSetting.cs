/// <summary>
/// Ducking choices for SoundManager.PlaySFX, whose default is DoNotDuck.
/// </summary>
public enum SoundDuckingSetting {
    DoNotDuck
}
