public class ApplyGameColorTheme : SetColorFromMachineTheme {
    public void ApplyColorTheme() {
        SetColor();
    }
}
