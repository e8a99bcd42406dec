/*
 * Plays short sound effects through one serialized AudioSource, mapping each SeConst value to its
 * own clip assigned in the inspector. Play picks the clip and fires it as a one-shot, while
 * SetVolume, GetVolume, GetBeforeValume and Stop all act on that same source. The volume from
 * before the latest SetVolume call is kept so callers can read it back.
 */
using System;
using UnityEngine;


namespace Jallavik.Sound
{
    public class SEManager : MonoBehaviour
    {
        [SerializeField]
        private AudioSource audioSource_;

        [SerializeField]
        private AudioClip se_commonbtn_;

        [SerializeField]
        private AudioClip se_lvup_;

        [SerializeField]
        private AudioClip se_result_failed_;

        [SerializeField]
        private AudioClip se_result_success_;

        [SerializeField]
        private AudioClip se_comeon_;

        [SerializeField]
        private AudioClip se_goal1_;

        [SerializeField]
        private AudioClip se_goal2_;

        [SerializeField]
        private AudioClip se_hot_;

        [SerializeField]
        private AudioClip se_veryhot_;

        [SerializeField]
        private AudioClip se_hothothot_;

        [SerializeField]
        private AudioClip se_oh_;

        [SerializeField]
        private AudioClip se_showtime_;

        /// <summary>
        /// Volume the source had just before the most recent SetVolume call; it stays 0 until
        /// SetVolume is first called.
        /// </summary>
        private float beforeVolume_;

        public enum SeConst
        {
            CommonButton,
            LevelUp,
            Failed,
            Success,
            ComeOn,
            Goal1,
            Goal2,
            Hot,
            VeryHot,
            HotHotHot,
            Oh,
            ShowTime
        }

        public void Play(SeConst seConst)
        {
            // Stays null only if the matched field was left unassigned, and then nothing is
            // played.
            AudioClip clip = null;
            switch (seConst)
            {
                case SeConst.CommonButton:
                    clip = se_commonbtn_;
                    break;

                case SeConst.LevelUp:
                    clip = se_lvup_;
                    break;

                case SeConst.Failed:
                    clip = se_result_failed_;
                    break;

                case SeConst.Success:
                    clip = se_result_success_;
                    break;

                case SeConst.ComeOn:
                    clip = se_comeon_;
                    break;

                case SeConst.Goal1:
                    clip = se_goal1_;
                    break;

                case SeConst.Goal2:
                    clip = se_goal2_;
                    break;

                case SeConst.Hot:
                    clip = se_hot_;
                    break;

                case SeConst.VeryHot:
                    clip = se_veryhot_;
                    break;

                case SeConst.HotHotHot:
                    clip = se_hothothot_;
                    break;

                case SeConst.Oh:
                    clip = se_oh_;
                    break;

                case SeConst.ShowTime:
                    clip = se_showtime_;
                    break;

                default:
                    // Reached only for a value outside the named members, such as (SeConst)99 cast
                    // from an int.
                    throw new ArgumentOutOfRangeException();
            }

            if (clip != null)
            {
                // PlayOneShot lets several effects overlap on the one source instead of replacing
                // the clip that is playing.
                audioSource_.PlayOneShot(clip);
            }
        }

        public void SetVolume(float vol)
        {
            // Recorded before the overwrite: starting from 1.0, SetVolume(0.5) then SetVolume(0.2)
            // leaves beforeVolume_ at 0.5 and the source at 0.2.
            beforeVolume_ = audioSource_.volume;

            audioSource_.volume = vol;
        }

        public float GetVolume()
        {
            return audioSource_.volume;
        }

        public float GetBeforeValume()
        {
            return beforeVolume_;
        }

        public void Stop()
        {
            audioSource_.Stop();
        }
    }
}
