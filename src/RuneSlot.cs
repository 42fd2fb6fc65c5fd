/// <summary>
/// The three active rune slots of a unit in the item equip popup.
/// </summary>
public enum RuneSlot
{
    SlotOne,
    SlotTwo,
    SlotThree
}
