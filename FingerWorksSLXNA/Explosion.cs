/*
 * Plays one burst of particles from a touch point. The constructor fixes the particle count
 * through the DNA object. Initialize then loads the texture and sound and builds that many
 * particles. Start launches them all at random angles, with optional vibration and sound. A host
 * timer calls Update and Draw every frame, and both touch only live particles. Each particle
 * reports its death back here; once all have died, the explosion disables itself and stops its
 * sound, so it can be started again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

public class Explosion
{

    public bool Enabled { get; set; }
    public bool Visible { get; set; }
    SoundEffect fireworksSoundEffect;
    public SoundEffectInstance fireworksSoundInstance;
    DNA dna;
    double soundCounter;
    
    RenderTarget2D[] rendertarget;
    List<Particle> particles;
    Random random;
    Texture2D texture;
    SpriteBatch spriteBatch;

    /// <summary>
    /// currentlyDead counts Died events since the last burst and goes back to zero when it reaches
    /// maxParticles.
    /// </summary>
    int maxParticles, currentlyDead;

    Vector2 position;
    
    public bool vibration;
    public bool sound;

    public Explosion(SpriteBatch _spriteBatch)
    {

        rendertarget = new RenderTarget2D[2];
        
        particles = new List<Particle>();
        random = new Random();
        Enabled = false;
        Visible = false;
        spriteBatch = _spriteBatch;
        dna = new DNA("explosion", .000001f);

        // This must run before Initialize, because Initialize builds one particle for each of
        // maxParticles.
        Assign();
    }

    public void Initialize(ContentManager contentManager)
    {
        texture = contentManager.Load<Texture2D>("particle");
        
        soundCounter = 0;
        rendertarget = new RenderTarget2D[2];
        particles = new List<Particle>();
        random = new Random();

        for (int i = 0; i < maxParticles; i++)
        {
            Particle particle = new Particle();
            particle.Died += ParticleDied;
            particles.Add(particle);
        }

        //load sound
        fireworksSoundEffect = contentManager.Load<SoundEffect>("Fireworks_popping");
        fireworksSoundInstance = fireworksSoundEffect.CreateInstance();
    }

    void Assign()
    {
        dna.Assign(ref maxParticles, 150, 200, "particleCount");
        dna.AddGene("size");
        dna.AddGene("lifespan");
        dna.AddGene("red");
        dna.AddGene("green");
        dna.AddGene("blue");
        dna.AddGene("fade");
        dna.AddGene("angle");
        dna.AddGene("speed");
    }

    public void Start(Vector2 touchPosition, bool _sound, bool _vibration)
    {
        position = touchPosition;
        Enabled = true;
        Visible = true;
        sound = _sound;
        vibration = _vibration;

        //start particle
        for (int i = 0; i < maxParticles; i++)
        {
            // Each particle gets the result of dna.Evolve() and an angle in [0, 2π), so the burst
            // spreads in every direction.
            particles[i].Start(dna.Evolve(), position, (float)(random.NextDouble() * 2 * Math.PI));
        }

        //vibration
        if (vibration)
        {
            Microsoft.Devices.VibrateController.Default.Start(TimeSpan.FromSeconds(1));
        }

        //sound
        if (sound)
        {
            fireworksSoundInstance.Volume = .9f;

            // If this explosion's sound is still playing from an earlier burst, playback carries
            // on rather than restarting.
            if (fireworksSoundInstance.State != SoundState.Playing)
            {
                fireworksSoundInstance.Play();
            }
        }
    }

    /// <summary>
    /// Subscribed to every particle's Died event. A particle is only updated while alive, so each
    /// one dies once per Start, and the count reaches maxParticles exactly when the burst is over.
    /// </summary>
    void ParticleDied()
    {
        currentlyDead++;
        if (currentlyDead >= maxParticles)//every particle has died
        {
            currentlyDead = 0;
            Enabled = false;
            Visible = false;

            //cut sounds
            fireworksSoundInstance.Stop();
            soundCounter = 0;
        }
    }
    public void Update(object sender, GameTimerEventArgs e)
    {
        for (int i = 0; i < particles.Count; i++)
        {
            // Each update adds 0.03 of downward gravity to every live particle's velocity.
            if (particles[i].alive) particles[i].Update(e.ElapsedTime.Milliseconds, new Vector2 (0, .03f));
        }

        if (sound)
        {
            soundCounter += e.ElapsedTime.TotalMilliseconds;

            //if the fireworks isn't over after 1/2 second, then fade out the sound.
            if (soundCounter >= 500)
            {
                // Multiplying by 0.995 each update gives a gradual fade: at about 30 updates a
                // second, a volume of 0.9 falls to roughly 0.55 after another 100 updates, about
                // 3.3 seconds.
                fireworksSoundInstance.Volume *= .995f;
            }
        }


    }

    public void Draw(object sender, GameTimerEventArgs e)
    {
        // Additive blending sums overlapping colours, so dense parts of the burst look brighter.
        spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);
        
        float alpha = 1;//first render is always opaque.

        for (int i = 0; i < particles.Count; i++)
        {
            if (particles[i].alive)
            {
                //trail of fading particles
                for (int index = 0; index < particles[i].rectangles.Count; index++)
                {
                    spriteBatch.Draw(texture, particles[i].rectangles[index], null, particles[i].color * alpha * particles[i].LifespanPercentage);
                    // alpha is declared once for the whole call, so it keeps shrinking by 2% after
                    // every trail rectangle drawn: the first is drawn at 1, the next at 0.98.
                    alpha *= .98f;
                }

                //real particle
                spriteBatch.Draw(texture, particles[i].rectangle, null, particles[i].color*particles[i].LifespanPercentage);
            }
        }

        spriteBatch.End();
    }

}//end class
