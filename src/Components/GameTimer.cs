/*
 * Runs callbacks on game time that pauses with the timer. After and Every register subscriptions.
 * Update adds the frame's milliseconds to each subscription and fires those whose duration has
 * passed. A subscription is removed when its repeat count runs out, when its listener asks for
 * removal, or when the listener throws. Start zeroes the clock and unpauses it.
 */
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Rise_of_the_Sava_Savanovic.Components
{
    class EventSubscription
    {
        public double AddedOn;
        public double Duration;
        public GameTimerEventListener Listener;
        /// <summary>
        /// Holds the number of firings left; -1 means the subscription repeats forever, because the
        /// decrement never reaches 0.
        /// </summary>
        public int Repeat;
        public double Elapsed;
    }

    public class GameTimer : GameComponent
    {
        public double Elapsed
        {
            get; private set;
        }
        public bool Paused
        {
            get; set;
        }

        public GameTimer(Game game) : base(game)
        {
        }

        private readonly List<EventSubscription> _subscriptions = new List<EventSubscription>(100);

        public void Start()
        {
            Elapsed = 0;
            Paused = false;
        }

        public GameTimer After(double duration, GameTimerEventListener listener)
        {
            return Every(duration, 1, listener);
        }

        public GameTimer Every(double duration, GameTimerEventListener listener)
        {
            return Every(duration, -1, listener);
        }

        /// <summary>
        /// Durations are in milliseconds, since Update accumulates ElapsedGameTime in milliseconds.
        /// </summary>
        public GameTimer Every(double duration, int times, GameTimerEventListener listener)
        {
            _subscriptions.Add(new EventSubscription()
            {
                AddedOn = Elapsed,
                Duration = duration,
                Listener = listener,
                Repeat = times,
                Elapsed = 0
            });
            return this;
        }

        public override void Update(GameTime gameTime)
        {
            if (!Paused)
            {
                var elapsedms = gameTime.ElapsedGameTime.TotalMilliseconds;
                Elapsed += elapsedms;
                // The loop runs backwards so that removing a subscription does not skip the next
                // one.
                for (var i = _subscriptions.Count - 1; i >= 0; i--)
                {
                    var subscription = _subscriptions[i];
                    subscription.Elapsed += elapsedms;
                    if (!(subscription.Elapsed >= subscription.Duration))
                    {
                        continue;
                    }
                    var del = false;

                    try
                    {
                        // The listener can set del to true to unsubscribe; any exception it throws
                        // also unsubscribes it.
                        subscription.Listener(subscription.Elapsed, ref del);
                    }
                    catch (Exception)
                    {
                        del = true;
                    }

                    // The assignment decrements Repeat only when del is false. A count of 1
                    // reaches 0 and is removed, while -1 becomes -2 and carries on.
                    if (del || (subscription.Repeat = subscription.Repeat - 1) == 0)
                    {
                        _subscriptions.RemoveAt(i);
                    }
                    else
                    {
                        // Time past the duration is dropped, so a 30000 ms event in 16 ms frames
                        // fires every 30000 ms or slightly later.
                        subscription.Elapsed = 0;
                    }
                }
            }

            base.Update(gameTime);
        }
    }
}
