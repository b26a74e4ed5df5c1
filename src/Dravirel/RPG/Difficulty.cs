/*
 * Holds three DifficultyData presets and exposes the selected one as current. Awake sets Instance
 * and applies the difficulty chosen in the inspector, and SetDifficulty switches it later.
 */
using System;
using UnityEngine;

namespace Dravirel.RPG
{
    public class Difficulty : MonoBehaviour
    {
        public static Difficulty Instance;
        public Difficulties difficulty;
        public Difficulties currentDifficultyType;
        //unico
        public DifficultyData current;
        public DifficultyData normal;
        public DifficultyData nightmare;
        public DifficultyData noyah;
        
        private void Awake()
        {
            Instance = this;
            GetDifficulty(difficulty);
        }

        private void Update()
        {
        }

        public void SetDifficulty(Difficulties selectedOne)
        {
            GetDifficulty(selectedOne);
        }

        /// <summary>
        /// Despite its name, this assigns current and currentDifficultyType. Any value other than
        /// the three cases throws ArgumentOutOfRangeException and leaves the previous selection
        /// unchanged.
        /// </summary>
        public void GetDifficulty(Difficulties difficulty)
        {
            switch (difficulty)
            {
                case(Difficulties.Normal):
                    current = normal;
                    currentDifficultyType = Difficulties.Normal;
                    break;
                case(Difficulties.Nightmare):
                    current = nightmare;
                    currentDifficultyType = Difficulties.Nightmare;
                    break;
                case(Difficulties.Noyah):
                    current = noyah;
                    currentDifficultyType = Difficulties.Noyah;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
