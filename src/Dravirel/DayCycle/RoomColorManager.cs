/*
 * Tweens three scene lights (player, parallax and ground) toward the active room's RoomColor when
 * the player travels, when day or night starts, and when rain starts or ends. The message
 * listeners are added in Start and the same ones are removed in OnDestroy. HandleLight applies the
 * room's intensities at once and then picks day or night colours. SetDay uses rain colours instead
 * when the room doesn't hide rain and the invasion manager reports rain. Each transition first
 * kills the previous tweens, so only one set drives the lights at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Dravirel.Rooms;
using Dravirel.Singletons;
using Dravirel.MONGeneral;
using Dravirel.Invasion;
using Dravirel.Time;

namespace Dravirel.DayCycle
{
    public class RoomColorManager : MonoBehaviour
    {
        /// <summary>
        /// Set to true by SetDay and false by SetNight when the tweens are created, not when they
        /// finish.
        /// </summary>
        public bool isDayLight;

        /// <summary>
        /// Static handle assigned in Start; if several instances exist, the last one to start is
        /// kept.
        /// </summary>
        public static RoomColorManager Instance;
        public RoomColor currentRoom;

        public Color currentCharacter;
        public Color currentParallax;
        public Color currentGround;

        public float currentCharacterIntensity;
        public float currentParallaxIntensity;
        public float currentGroundIntensity;

        public Light player;
        public Light parallax;
        public Light ground;
        public float lightFadeTime = 1.2f;
        /// <summary>
        /// Holds the tweens of the latest transition, at most three, so that StopAllTweens can kill
        /// them.
        /// </summary>
        List<Tweener> tweens = new List<Tweener>();

        void Start()
        {
            Instance = this;

            com.ootii.Messages.MessageDispatcher.AddListener("PlayerTraveling", OnEnterRoom);
            com.ootii.Messages.MessageDispatcher.AddListener("OnNightStart", OnNightStart);
            com.ootii.Messages.MessageDispatcher.AddListener("OnDayStart", OnDayStart);

            com.ootii.Messages.MessageDispatcher.AddListener("RainStart", HandleRainEvent);
            com.ootii.Messages.MessageDispatcher.AddListener("RainEnd", HandleRainEvent);

        }

        void OnDestroy()
        {
            com.ootii.Messages.MessageDispatcher.RemoveListener("PlayerTraveling", OnEnterRoom);
            com.ootii.Messages.MessageDispatcher.RemoveListener("OnNightStart", OnNightStart);
            com.ootii.Messages.MessageDispatcher.RemoveListener("OnDayStart", OnDayStart);

            com.ootii.Messages.MessageDispatcher.RemoveListener("RainStart", HandleRainEvent);
            com.ootii.Messages.MessageDispatcher.RemoveListener("RainEnd", HandleRainEvent);
        }

        void HandleRainEvent(com.ootii.Messages.IMessage msg)
        {
            // Rain start and rain end both re-run the full lighting for the room at whereIam.
            // Whether rain colours apply is decided by InvasionManager.raining at that moment.
            HandleLight(RoomManager.Instance.FindRoomById(Passport.Instance.whereIam));
        }

        void OnNightStart(com.ootii.Messages.IMessage message)
        {
            // Day and night changes are ignored until a room with a colour asset has been entered,
            // because until then there are no target colours.
            if (currentRoom == null)
            {
                return;
            }

            StopAllTweens();
            SetNight();
        }

        void OnDayStart(com.ootii.Messages.IMessage message)
        {
            if (currentRoom == null)
            {
                return;
            }
            StopAllTweens();
            // hideRain is read by looking up the room at whereIam again rather than from a cached
            // value.
            SetDay(RoomManager.Instance.FindRoomById(Passport.Instance.whereIam).hideRain);
        }

        public void OnEnterRoom(com.ootii.Messages.IMessage data)
        {
            // The message payload must be a TravelData, since it is cast without a check.
            TravelData travelData = (TravelData)data.Data;

            RoomData room = MON.roomManager.FindRoomById(travelData.where);
            HandleLight(room);
        }

        public void HandleLight(RoomData room)
        {
            // A room that is missing or has no colour asset leaves currentRoom and the lights
            // unchanged, so the previous room's lighting stays.
            if (room != null)
            {
                if (room.color != null)
                {
                    currentRoom = room.color;

                    currentCharacterIntensity = room.color.character.intensity;
                    currentGroundIntensity = room.color.ground.intensity;
                    currentParallaxIntensity = room.color.parallax.intensity;

                    // Intensities snap immediately; only the colours fade.
                    ground.intensity = currentGroundIntensity;
                    parallax.intensity = currentParallaxIntensity;
                    player.intensity = currentCharacterIntensity;

                    // Running fades are killed before new ones start; otherwise two tween sets
                    // would write to the same lights.
                    StopAllTweens();
                    if (TimeCounter.Instance.IsDay)
                    {
                        SetDay(room.hideRain);
                    }
                    else
                    {
                        SetNight();
                    }
                }
            }
        }

        public void SetNight()
        {
            // Clear only drops the references, which is why the callers in this class run
            // StopAllTweens before calling here.
            tweens.Clear();
            // DOTween.To reads the start value through the getter and writes each step through the
            // setter, so the fade starts from the colour currently shown and lasts lightFadeTime
            // seconds.
            var tween1 = DOTween.To(GetCharColorTween, SetCharColorTween, currentRoom.character.night, lightFadeTime);
            var tween2 = DOTween.To(GetGroundColorTween, SetGroundColorTween, currentRoom.ground.night, lightFadeTime);
            var tween3 = DOTween.To(GetParallaxColorTween, SetParallaxColorTween, currentRoom.parallax.night, lightFadeTime);
        
            tweens.Add(tween1);
            tweens.Add(tween2);
            tweens.Add(tween3);
            isDayLight = false;
        }

        public void SetDay(bool hideRain)
        {
            tweens.Clear();
            Tweener tween1 = null;
            Tweener tween2 = null;
            Tweener tween3 = null;
        
            // Rooms with hideRain always get day colours. Otherwise, rain colours are used only
            // when an InvasionManager exists and reports rain. Example: raining with hideRain true
            // still gives day colours.
            if (hideRain)
            {
                tween1 = DOTween.To(GetCharColorTween, SetCharColorTween, currentRoom.character.day, lightFadeTime);
                tween2 = DOTween.To(GetGroundColorTween, SetGroundColorTween, currentRoom.ground.day, lightFadeTime);
                tween3 = DOTween.To(GetParallaxColorTween, SetParallaxColorTween, currentRoom.parallax.day, lightFadeTime);

            }
            else
            {
                if(InvasionManager.Instance != null)
                {
                    if (InvasionManager.Instance.raining)
                    {
                        tween1 = DOTween.To(GetCharColorTween, SetCharColorTween, currentRoom.character.rain, lightFadeTime);
                        tween2 = DOTween.To(GetGroundColorTween, SetGroundColorTween, currentRoom.ground.rain, lightFadeTime);
                        tween3 = DOTween.To(GetParallaxColorTween, SetParallaxColorTween, currentRoom.parallax.rain, lightFadeTime);
                    }
                    else
                    {
                        tween1 = DOTween.To(GetCharColorTween, SetCharColorTween, currentRoom.character.day, lightFadeTime);
                        tween2 = DOTween.To(GetGroundColorTween, SetGroundColorTween, currentRoom.ground.day, lightFadeTime);
                        tween3 = DOTween.To(GetParallaxColorTween, SetParallaxColorTween, currentRoom.parallax.day, lightFadeTime);
                    }
                }
                else
                {
                    tween1 = DOTween.To(GetCharColorTween, SetCharColorTween, currentRoom.character.day, lightFadeTime);
                    tween2 = DOTween.To(GetGroundColorTween, SetGroundColorTween, currentRoom.ground.day, lightFadeTime);
                    tween3 = DOTween.To(GetParallaxColorTween, SetParallaxColorTween, currentRoom.parallax.day, lightFadeTime);
                }
            }

            tweens.Add(tween1);
            tweens.Add(tween2);
            tweens.Add(tween3);
            isDayLight = true;
        }

        public void StopAllTweens()
        {
            foreach (var tween in tweens)
            {
                tween.Kill();
            }
        }

        /// <summary>
        /// Keeps the cached colour and the light in step, so the getter hands DOTween the colour
        /// that is actually shown.
        /// </summary>
        void SetCharColorTween(Color p)
        {
            currentCharacter = p;

            player.color = currentCharacter;
        }

        Color GetCharColorTween()
        {
            return currentCharacter;
        }

        void SetGroundColorTween(Color p)
        {
            currentGround = p;

            ground.color = currentGround;
        }

        Color GetGroundColorTween()
        {
            return currentGround;
        }

        void SetParallaxColorTween(Color p)
        {
            currentParallax = p;

            parallax.color = currentParallax;

        }

        Color GetParallaxColorTween()
        {
            return currentParallax;
        }

        void Update()
        {
            
        }
    }
}
