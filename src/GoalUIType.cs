/// <summary>
/// How a goal is shown: as plain text or as one of five kinds of button.
/// </summary>
public enum GoalUIType {
    Text,
    DefaultButton,
    MachineButton,
    StoreButton,
    FacebookButton,
    TwitterButton
}
