/*
 * Returns every integer in [minValue, maxValue) once, in random order. The result is empty when
 * maxValue is not above minValue.
 */
namespace Game.Utils {

    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class Random : MonoBehaviour {
        public static Queue<int> GenerateRandomExcluding(System.Random seed, int minValue, int maxValue) {
            Queue<int> q = new Queue<int>();

            int range = maxValue - minValue;
            // Keeps drawing until the queue holds range distinct values, throwing away repeats.
            while(q.Count < range) {
                int number = seed.Next(minValue, maxValue);

                if(!q.Contains(number)) {
                    q.Enqueue(number);
                }
            }

            return q;
        }
    }
}
