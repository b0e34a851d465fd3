namespace zaldefen
{
    public enum State { Start, Pause, Resume, HealthWasted, TimeWasted, AdsRewarded, GameOver }
}
