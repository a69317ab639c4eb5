/*
 * Turns one catalog entry into a purchase record. The record holds the id, consumable type, prices
 * and credits, an amount for each of three fixed consumable types, and the entry's command
 * strings. The parameterless constructor leaves all of these empty or zero, so only what the
 * caller sets is known.
 */
using System;
using System.Collections.Generic;
using pririto.storage;

public class PurchaseModel {
    public class EasyAmount {
        public Consumable Key;
        public decimal Value;
    }

    /// <summary>
    /// This order sets the order FirstNonZeroEasyAmount checks in, so credits come first.
    /// </summary>
    static readonly Consumable[] easyTypes = { Consumable.credits, Consumable.special_ticket_01, Consumable.special_ticket_02 };

    public string Id = string.Empty;
    public Consumable PurchaseType;
    public float SalePrice;
    public float TargetSalePrice;
    public int Credits;
    public int ScratchCardAmount;
    public string TypeOfScratchcard;
    // Set by the billing service when it grants a purchase with VIP or club bonuses.
    public bool VipApplied;
    public bool ClubsApplied;
    public decimal VipContribution;
    public decimal ClubsContribution;

    readonly List<EasyAmount> easyAmounts = new List<EasyAmount>();
    readonly List<string> instructions = new List<string>();

    public PurchaseModel() {
    }

    public PurchaseModel(JsonDictionary package) {
        Id = package.getString("id", string.Empty);
        // An entry with no type counts as credits; a name that isn't in Consumable makes
        // Enum.Parse throw.
        PurchaseType = (Consumable)Enum.Parse(typeof(Consumable), package.getString("type", "credits"));
        SalePrice = (float)PackagesManager.Number(package, "sale_price", 0m);
        // Without its own target price it equals the sale price, for example 4.99 and 4.99.
        TargetSalePrice = (float)PackagesManager.Number(package, "target_sale_price", (decimal)SalePrice);
        Credits = (int)PackagesManager.Number(package, "credits", 0m);
        foreach (Consumable type in easyTypes) {
            // Each type's amount is read from the key of the same name, so credits_999 gives
            // credits 60000 and 0 for both tickets.
            easyAmounts.Add(new EasyAmount { Key = type, Value = PackagesManager.Number(package, type.ToString(), 0m) });
        }
        object commands;
        if (package.TryGetValue("commands", out commands)) {
            foreach (object command in (List<object>)commands) {
                instructions.Add(command.ToString());
            }
        }
    }

    public int EasyAmountsValidCount() {
        return easyAmounts.FindAll(a => a.Value != 0).Count;
    }

    public EasyAmount FirstNonZeroEasyAmount() {
        return easyAmounts.Find(a => a.Value != 0);
    }

    public bool ContainsInstruction(string instruction) {
        return instructions.Contains(instruction);
    }
}
