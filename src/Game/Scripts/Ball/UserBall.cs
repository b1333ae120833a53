using UnityEngine;

//------------------------------------------------------------------------------
// UserBall : a ball of a shot, moved over game time; it bounces off the walls and the boxes
// (GameStage.BlockList) and lands on the bottom once WallHidden's trigger lets it
//------------------------------------------------------------------------------
public class UserBall : MonoBehaviour
{
    // the time scale added once every ball of a shot is out (the test panel tunes it)
    public static float TimeScaleAddAtShowPreBall = 0f;

    // the flattest a ball flies, in degrees from the horizontal
    public const float AngleMin = 10f;
    // the speed of CSVCharInfo.speed 1, in pixels per second
    private const float SpeedPerSec = 1800f;

    public UISprite m_goSprite;
    public BallCollider m_goCollider;

    private Vector2 m_velocity;
    private float m_radius;
    private bool m_collisionWallBottom = false;

    // a ball of the character's size and speed, from the bottom point pos along force
    public void Init(CSVCharInfo csv, Vector2 pos, Vector2 force)
    {
        m_goCollider.ball = this;
        m_radius = csv.size / 2f;
        m_goSprite.spriteName = csv.ballSpriteName;
        m_goSprite.SetDimensions(csv.size, csv.size);
        m_goCollider.GetComponent<CircleCollider2D>().radius = m_radius;
        transform.localPosition = pos + new Vector2(0f, m_radius);
        m_velocity = force.normalized * (SpeedPerSec * csv.speed);
    }

    public void SetEnableCollisionWallBottom()
    {
        m_collisionWallBottom = true;
    }

    void Update()
    {
        BlockList blockList = GameStage.Inst.BlockList;
        Vector2 pos = transform.localPosition;
        float bottom = blockList.fieldMin.y;
        if (m_collisionWallBottom && m_velocity.y < 0f && pos.y - m_radius <= bottom)
        {
            Destroy(gameObject);
            GameStage.Inst.OnBallLanded(new Vector2(pos.x, bottom));
            return;
        }

        // steps no longer than the radius, so that no box is passed through
        int steps = Mathf.CeilToInt(m_velocity.magnitude * Time.deltaTime / m_radius);
        for (int i = 0; i < steps; ++i)
        {
            pos += m_velocity * (Time.deltaTime / steps);
            if (blockList.Collide(ref pos, ref m_velocity, m_radius))
            {
                KeepAngle();
            }
        }
        transform.localPosition = pos;
    }

    // a bounce never leaves the ball flatter than AngleMin
    private void KeepAngle()
    {
        float speed = m_velocity.magnitude;
        float minY = speed * Mathf.Sin(AngleMin * Mathf.Deg2Rad);
        if (Mathf.Abs(m_velocity.y) < minY)
        {
            float y = m_velocity.y > 0f ? minY : -minY;
            m_velocity = new Vector2(Mathf.Sign(m_velocity.x) * Mathf.Sqrt(speed * speed - y * y), y);
        }
    }
}
