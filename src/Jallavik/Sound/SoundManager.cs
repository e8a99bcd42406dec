/*
 * Fronts one SEManager and one BGMManager as a singleton, forwarding play, stop, fade and volume
 * calls to them. The volume setters also write the value into OptionData, so the stored options
 * and the playing sources stay in step.
 */
using Jallavik.Data;
using Jallavik.Utils;
using UnityEngine;


namespace Jallavik.Sound
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        [SerializeField]
        private SEManager seManager_;

        [SerializeField]
        private BGMManager bgmManager_;

        private void Start()
        {
            // Reapplies the stored volumes at startup; going through the setters also writes the
            // same values back to OptionData.
            Instance.SetBGMVolume(OptionData.GetBGMVolume());
            Instance.SetSEVolume(OptionData.GetSEVolume());
        }

        public void PlaySE(SEManager.SeConst se)
        {
            seManager_.Play(se);
        }

        public void SetSEVolume(float vol)
        {
            seManager_.SetVolume(vol);

            // Stored after the source is changed; reading the volume back takes it from the
            // source, not from OptionData.
            OptionData.SetSEVolume(vol);
        }

        public float GetSEVolume()
        {
            return seManager_.GetVolume();
        }

        public float GetBeforeSEValue()
        {
            return seManager_.GetBeforeValume();
        }

        public void StopSE()
        {
            seManager_.Stop();
        }

        public void PlayBGM(BGMManager.BgmConst bgm)
        {
            bgmManager_.Play(bgm);
        }

        public void SetBGMVolume(float vol)
        {
            bgmManager_.SetVolume(vol);

            OptionData.SetBGMVolume(vol);
        }

        public float GetBGMVolume()
        {
            return bgmManager_.GetVolume();
        }

        public float GetBeforeBGMVolume()
        {
            return bgmManager_.GetBeforeValume();
        }

        public void StopBGM()
        {
            bgmManager_.Stop();
        }

        /// <summary>
        /// When no track is given, BgmConst.None is passed through to BGMManager.FadeOut.
        /// </summary>
        public void BGMFadeOut(BGMManager.BgmConst nextBGM = BGMManager.BgmConst.None)
        {
            bgmManager_.FadeOut(nextBGM);
        }

        public void BGMFadeIn(BGMManager.BgmConst bgm, float volume)
        {
            bgmManager_.FadeIn(bgm, volume);
        }

        public void BGMHalfDown()
        {
            bgmManager_.BGMHalfDown();
        }
    }
}
