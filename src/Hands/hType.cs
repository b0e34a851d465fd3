namespace Hands
{
    public enum hType { Women, Men }

    public enum CallPriceSP { Coins }
}
