/*
 * Produces a shake offset that rises and falls like a sine wave and fades over time, timed to the
 * music beat. CameraShakeContentReader fills in the start beat, the duration in beats, the
 * amplitude and the frequency, then calls Load to turn the duration into milliseconds through the
 * SoundManager service. Each Update, given the current beat, starts the shake once that beat
 * reaches StartBeat, makes this object ActiveCameraShake, shrinks the amplitude and writes Shake.
 * Once complete is set, later Update calls do nothing.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace ElteRia
{
    public class CameraShake
    {

        #region private members

        /// <summary>
        /// The first CameraShake constructed takes this slot; after that, whichever instance starts
        /// shaking takes it.
        /// </summary>
        static CameraShake activeCameraShake;

        /// <summary>
        /// Once set, Update returns at once, so a shake can never run again.
        /// </summary>
        bool complete;

        float startBeat;
        float shake;
        float amplitude;
        float frequency;
        bool shaking;

        float duration;
        float durationMilliseconds;
        float amplitudeDecrement;

        /// <summary>
        /// -1 means not started; the first Update at or after StartBeat records the total game time
        /// in milliseconds.
        /// </summary>
        double startTime = -1;

        #endregion

        #region Properties

        public float StartBeat
        {
            get { return startBeat; }
            set { startBeat = value; }
        }
        
        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public float Amplitude
        {
            get { return amplitude; }
            set { amplitude = value; }
        }

        public float Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        [ContentSerializerIgnore]
        public bool Shaking
        {
            get { return shaking; }
            set { shaking = value; }
        }

        [ContentSerializerIgnore]
        public float Shake
        {
            get { return shake; }
            set { shake = value; }
        }

        [ContentSerializerIgnore]
        public static CameraShake ActiveCameraShake
        {
            get { return activeCameraShake; }
        }

        #endregion

        public CameraShake()
        {
            complete = false;
            shaking = false;
            amplitude = 0.5f;
            frequency = 5;
            duration = 3;

            //make this active shake
            if (activeCameraShake == null)
                activeCameraShake = this;
        }

        

        /// <summary>
        /// Uses Duration and Amplitude at the time of the call, so set them first. At 500 ms per
        /// beat and a duration of 3, durationMilliseconds is 1500 and amplitudeDecrement is
        /// 0.5/1500 per ms.
        /// </summary>
        public void Load(ContentManager Content)
        {
            SoundManager soundManager = (SoundManager)Content.ServiceProvider.GetService(typeof(SoundManager));
            
            durationMilliseconds = soundManager.MillisecondPerBeat * duration;
            amplitudeDecrement = amplitude / durationMilliseconds;
        }

        public void Update(GameTime gameTime, float beatf)
        {

            //we are done so bail
            if (complete == true)
                return;
                
   
            // Counts beats from StartBeat and is used as the sine phase, so the wave starts at
            // zero.
            double beat = beatf - startBeat;


            double elapsedMilliseconds = 0;
            //if we have started check the time diff
            if (startTime != -1)
            {
                // Stays 0 on the frame the shake starts, because startTime is only set further
                // down.
                elapsedMilliseconds = gameTime.TotalGameTime.TotalMilliseconds - startTime;

               

            }


            if (beatf >= startBeat)
            {
                if (startTime == -1)
                    startTime = gameTime.TotalGameTime.TotalMilliseconds;

                activeCameraShake = this;
                shaking = true;
                // The loss per frame is multiplied by both the elapsed milliseconds and the frame
                // seconds, so the amplitude falls faster as the shake goes on; the clamp stops it
                // at zero.
                amplitude -= amplitudeDecrement * (float)elapsedMilliseconds * (float)gameTime.ElapsedGameTime.TotalSeconds;
                amplitude = Math.Max(0, amplitude);
            }

            if (shaking)
            {
                // With frequency 5, 0.3 beats in and amplitude 0.4: sin(1.5) ≈ 0.997, so shake ≈
                // 0.4.
                shake = (float)Math.Sin(beat * frequency) * amplitude;
            }

            //check to see if we are done
            if (startTime != -1 && elapsedMilliseconds > durationMilliseconds && shake < 0.01f)
            {
                // Runs once the shake has started, more than durationMilliseconds have passed and
                // shake is below 0.01.
                shake = 0;
                shaking = false;
                complete = true;
            }
        }

    }

    #region Content Reader

    public class CameraShakeContentReader : ContentTypeReader<CameraShake>
    {
        /// <summary>
        /// Reads four floats in a fixed order that must match how they were written;
        /// existingInstance is ignored and a new object is built each time.
        /// </summary>
        protected override CameraShake Read(ContentReader input, CameraShake existingInstance)
        {
            CameraShake cameraShake = new CameraShake();

            cameraShake.StartBeat = input.ReadSingle();
            cameraShake.Duration = input.ReadSingle();
            cameraShake.Amplitude = input.ReadSingle();
            cameraShake.Frequency = input.ReadSingle();
            cameraShake.Load(input.ContentManager);

            return cameraShake;
        }
    }

    #endregion
}
