/// <summary>
/// Holds a player's Glicko-2 values (rating, rating deviation and volatility), set once when
/// constructed.
/// </summary>
public class Glicko2Rating {
    public Glicko2Rating(float rating, float deviation, float volatility) {
        this.rating = rating;
        this.deviation = deviation;
        this.volatility = volatility;
    }

    public float rating { get; private set; }

    public float deviation { get; private set; }

    public float volatility { get; private set; }
}
