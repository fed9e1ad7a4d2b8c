// Stands in for the Windows Phone SDK: XNA with its Silverlight interop. The maths computes for real;
// the renderer, the speaker and the touch screen are plain stand-ins that keep what the phone reports.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public static class MathHelper
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Min(Math.Max(value, min), max);
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }
    }

    public struct Vector2
    {
        public float X, Y;
        public static readonly Vector2 Zero = new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static void Add(ref Vector2 value1, ref Vector2 value2, out Vector2 result)
        {
            result = new Vector2(value1.X + value2.X, value1.Y + value2.Y);
        }

        public static Vector2 operator *(Vector2 value, float scaleFactor)
        {
            return new Vector2(value.X * scaleFactor, value.Y * scaleFactor);
        }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public struct Color
    {
        public byte R, G, B, A;
        public static readonly Color Black = new Color(0, 0, 0);
        public static readonly Color White = new Color(255, 255, 255);

        public Color(int r, int g, int b)
        {
            R = (byte)Math.Clamp(r, 0, 255);
            G = (byte)Math.Clamp(g, 0, 255);
            B = (byte)Math.Clamp(b, 0, 255);
            A = 255;
        }

        //every channel scaled, clamped to [0, 255]
        public static Color operator *(Color value, float scale)
        {
            Color result = new Color(0, 0, 0);
            result.R = (byte)MathHelper.Clamp(value.R * scale, 0, 255);
            result.G = (byte)MathHelper.Clamp(value.G * scale, 0, 255);
            result.B = (byte)MathHelper.Clamp(value.B * scale, 0, 255);
            result.A = (byte)MathHelper.Clamp(value.A * scale, 0, 255);
            return result;
        }
    }

    public class GameTimerEventArgs : EventArgs
    {
        public TimeSpan ElapsedTime { get; private set; }

        public GameTimerEventArgs(TimeSpan elapsedTime)
        {
            ElapsedTime = elapsedTime;
        }
    }

    public class GameTimer
    {
        //the started timers, that the frame loop runs
        static List<GameTimer> started = new List<GameTimer>();

        public TimeSpan UpdateInterval { get; set; } = TimeSpan.FromTicks(333333);
        public event EventHandler<EventArgs> FrameAction;
        public event EventHandler<GameTimerEventArgs> Update;
        public event EventHandler<GameTimerEventArgs> Draw;

        public void Start()
        {
            if (!started.Contains(this))
                started.Add(this);
        }

        public void Stop()
        {
            started.Remove(this);
        }

        //one frame of the phone's frame loop
        public static void RunFrame()
        {
            foreach (GameTimer timer in started.ToArray())
            {
                GameTimerEventArgs e = new GameTimerEventArgs(timer.UpdateInterval);
                timer.FrameAction?.Invoke(timer, EventArgs.Empty);
                timer.Update?.Invoke(timer, e);
                timer.Draw?.Invoke(timer, e);
            }
        }
    }

    public class SharedGraphicsDeviceManager : IGraphicsDeviceService
    {
        public static SharedGraphicsDeviceManager Current { get; private set; }
        public GraphicsDevice GraphicsDevice { get; } = new GraphicsDevice();
        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }

        public SharedGraphicsDeviceManager()
        {
            Current = this;
        }
    }

    public static class FrameworkDispatcher
    {
        //the stand-in has no pending framework events to dispatch
        public static void Update()
        {
        }
    }
}

namespace Microsoft.Xna.Framework.Graphics
{
    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
    }

    public class GraphicsDevice
    {
        //what was drawn since the last Clear, kept so that the phone can report it
        public List<DrawnSprite> Sprites { get; } = new List<DrawnSprite>();
        public bool SharingMode { get; private set; }

        /// <summary>
        /// The color is ignored here: clearing only empties the recorded sprites, whereas XNA fills
        /// the render target with that color.
        /// </summary>
        public void Clear(Color color)
        {
            Sprites.Clear();
        }

        public void SetSharingMode(bool enabled)
        {
            SharingMode = enabled;
        }
    }

    public struct DrawnSprite
    {
        public Texture2D Texture;
        public Rectangle Place;
        public Color Color;
        public BlendState BlendState;
    }

    public enum SpriteSortMode
    {
        Deferred,
        BackToFront
    }

    public class BlendState
    {
        public static readonly BlendState Additive = new BlendState();
    }

    public class Texture2D
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class RenderTarget2D : Texture2D
    {
    }

    public class SpriteBatch
    {
        GraphicsDevice graphicsDevice;
        BlendState blendState;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            this.graphicsDevice = graphicsDevice;
        }

        //the default blend state is kept as null
        public void Begin()
        {
            Begin(SpriteSortMode.Deferred, null);
        }

        public void Begin(SpriteSortMode sortMode, BlendState blendState)
        {
            this.blendState = blendState;
        }

        public void Draw(Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color)
        {
            graphicsDevice.Sprites.Add(new DrawnSprite { Texture = texture, Place = destinationRectangle, Color = color, BlendState = blendState });
        }

        public void Draw(Texture2D texture, Vector2 position, Color color)
        {
            Draw(texture, new Rectangle((int)position.X, (int)position.Y, texture.Width, texture.Height), null, color);
        }

        /// <summary>
        /// Draw records each sprite immediately and End does nothing, whereas XNA in deferred mode
        /// sends the whole batch to the device at End.
        /// </summary>
        public void End()
        {
        }
    }

    public class UIElementRenderer
    {
        public Texture2D Texture { get; private set; }

        public UIElementRenderer(UIElement rootElement, int textureWidth, int textureHeight)
        {
            Texture = new Texture2D { Width = textureWidth, Height = textureHeight };
        }

        //the page's elements are not rasterised by the stand-in
        public void Render()
        {
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        Dictionary<string, object> loaded = new Dictionary<string, object>();
        public string RootDirectory { get; private set; }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            RootDirectory = rootDirectory;
        }

        //the asset of that name in the root folder beside the program, loaded once
        public T Load<T>(string assetName)
        {
            object asset;
            if (!loaded.TryGetValue(assetName, out asset))
            {
                if (Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, RootDirectory), assetName + ".*").Length == 0)
                    throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
                // Any file whose name matches the asset will do, and the asset is a new T from its
                // parameterless constructor, whereas XNA reads a compiled .xnb file into it.
                asset = Activator.CreateInstance(typeof(T));
                loaded.Add(assetName, asset);
            }
            return (T)asset;
        }
    }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message)
        {
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public enum SoundState
    {
        Playing,
        Paused,
        Stopped
    }

    public class SoundEffect
    {
        //its instances, kept so that the phone can report what the speaker plays
        public List<SoundEffectInstance> Instances { get; } = new List<SoundEffectInstance>();

        public SoundEffectInstance CreateInstance()
        {
            SoundEffectInstance instance = new SoundEffectInstance();
            Instances.Add(instance);
            return instance;
        }
    }

    public class SoundEffectInstance
    {
        /// <summary>
        /// There is no range check here, whereas XNA throws for a volume outside 0 to 1.
        /// </summary>
        public float Volume { get; set; } = 1;
        public SoundState State { get; private set; } = SoundState.Stopped;

        /// <summary>
        /// The state stays Playing until Pause or Stop, whereas an XNA instance that is not looped
        /// returns to Stopped when its sound ends.
        /// </summary>
        public void Play()
        {
            State = SoundState.Playing;
        }

        public void Pause()
        {
            if (State == SoundState.Playing)
                State = SoundState.Paused;
        }

        public void Stop()
        {
            State = SoundState.Stopped;
        }
    }
}

namespace Microsoft.Xna.Framework.Input.Touch
{
    public static class TouchPanel
    {
        static TouchCollection state = new TouchCollection(new TouchLocation[0]);

        public static TouchCollection GetState()
        {
            return state;
        }

        //the phone's touches for the coming frames
        public static void SetState(params Vector2[] positions)
        {
            state = new TouchCollection(Array.ConvertAll(positions, position => new TouchLocation(position)));
        }
    }

    public struct TouchCollection
    {
        TouchLocation[] locations;

        public TouchCollection(TouchLocation[] touches)
        {
            locations = touches;
        }

        public int Count
        {
            get { return locations.Length; }
        }

        public TouchLocation this[int index]
        {
            get { return locations[index]; }
        }
    }

    public struct TouchLocation
    {
        public Vector2 Position { get; private set; }

        public TouchLocation(Vector2 position)
        {
            Position = position;
        }
    }
}
