/*
 * Moves one spark of an explosion. Start pulls size, lifespan, colour, fade and speed from the DNA
 * object through Initialize, then aims the spark along an angle. Update advances the spark each
 * frame with gravity and friction. A short list of trailing rectangles records earlier positions
 * for drawing, and Died is raised once the spark's age reaches its lifespan.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System;


public class Particle
{
    DNA dna;
    public Rectangle rectangle, rectangle2, rectangle3;
    public List<Rectangle> rectangles;
    int trail = 2;
    int trailToUpdate;

    double lifespan, lifespanLimit;
    double updateTrailTime;
    double fadeLimit;

    public Color color;
    byte red, green, blue;

    public Vector2 position;
    public Vector2 velocity;

    public bool alive;

    List<byte> colorChannels = new List<byte>();
    public event Action Died;

    float speed;

    public float LifespanPercentage
    {
        get
        {
            // The value falls linearly from 1 + fadeLimit at birth to fadeLimit at death. With
            // fadeLimit 0.5 and a 2000 ms lifespan it reads 1.5 at start, 1.0 at 1000 ms and 0.5
            // at death.
            return (float)(1 + fadeLimit - (lifespan / lifespanLimit));
        }
    }



    public Particle()
    {
        
    }

    public void Initialize(DNA dna)
    {
        // The list is rebuilt on each Start, so it always holds exactly trail entries.
        rectangles = new List<Rectangle>();

        dna.Assign(ref rectangle.Width, 10, 15, "size");
        // Height copies Width, so the sprite is square.
        rectangle.Height = rectangle.Width;

        //trailing
        for (int i = 0; i < trail; i++)
        {
            rectangles.Add(new Rectangle(rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height));
        }

        //collect DNA
        dna.Assign(ref lifespanLimit, 500, 4000, "lifespan");
        dna.Assign(ref red, 20, 255, "red");
        dna.Assign(ref green, 20, 255, "green");
        dna.Assign(ref blue, 20, 255, "blue");
        dna.Assign(ref fadeLimit, 0.25, 1, "fade");
        dna.Assign(ref speed, 6, 20, "speed");
        
        color = new Color(red, green, blue);
    }

    public void Start(DNA startDNA, Vector2 Position, float Angle)
    {
        dna = startDNA;
        Initialize(startDNA);
        
        lifespan = 0;
        position = new Vector2(Position.X, Position.Y);
        // Sine drives X and cosine drives Y, so an angle of 0 sends the spark straight down the
        // screen at full speed.
        velocity = new Vector2((float)Math.Sin(Angle) * speed, (float)Math.Cos(Angle) * speed);
        rectangle.X = (int)position.X;
        rectangle.Y = (int)position.Y;

        //trailing
        for (int i = 0; i < trail; i++)
        {
            // Every trail slot starts at the launch point, so no rectangle from an earlier burst
            // gets drawn.
            rectangles[i] = rectangle;
        }

        alive = true;
    }

    public void Update(int elapsedMilliseconds, Vector2 gravity)
    {
        lifespan += elapsedMilliseconds;
        updateTrailTime += elapsedMilliseconds;
        // Gravity is added before the move and friction is applied after it, so this frame's step
        // already includes this frame's gravity.
        Vector2.Add(ref velocity, ref gravity, out velocity);
        Vector2.Add(ref position, ref velocity, out position);

        rectangle.X = (int)position.X;
        rectangle.Y = (int)position.Y;

        //air friction
        velocity *= .95f;

        //end particle life
        if (lifespan >= lifespanLimit)
        {
            alive = false;
            // Died is raised in the same call that clears alive, so the owner hears about it once.
            // The trail shift below still runs in this call.
            Died();
        }

        //update trail rectangles
        if (updateTrailTime >= (lifespanLimit * .5) / trail) 
        {
            // The threshold is half the lifespan split over the trail slots: 2000 ms and 2 slots
            // give a shift every 500 ms.
            updateTrailTime = 0;
            
            //update array
            for (int index = rectangles.Count - 1; index >= 0; index--)
            {
                if (index > 0)
                {
                    rectangles[index] = rectangles[index - 1];
                }
                else
                {
                    rectangles[index] = rectangle;
                }
            }
        }
    }

}//end class
