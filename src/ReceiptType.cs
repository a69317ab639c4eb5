/// <summary>
/// Receipt kinds, with PURCHASE as the only one.
/// </summary>
public enum ReceiptType {
    PURCHASE
}
