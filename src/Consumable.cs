/// <summary>
/// Kinds of item a purchase can grant; their names also build store texture names.
/// </summary>
public enum Consumable {
    credits,
    special_ticket_01,
    special_ticket_02,
    special,
    sale
}
