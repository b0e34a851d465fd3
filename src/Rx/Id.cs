namespace Rx {
    public enum Id { Move, Timer, Settings, BuyHealth, Back, HardBack, Restart }
}
