/// <summary>
/// Names of the catalog's command strings, as matched by PurchaseModel.ContainsInstruction.
/// </summary>
public static class PurchaseCommands {
    public const string Process_Sale = "process_sale";
    public const string Show_Remove_Ads_Message = "show_remove_ads_message";
    public const string Show_Sale_After_Store = "show_sale_after_store";
}
