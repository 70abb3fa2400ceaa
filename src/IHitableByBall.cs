/// <summary>
/// Something a ball can hit; the lasers hit it too, with a null ball.
/// </summary>
public interface IHitableByBall
{
    void BallHit(Ball ball, int damage);
}
