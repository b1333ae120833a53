/*
 * Plays background music, pooled sound effects and block-hit sounds through AudioSource objects
 * that Start creates from one prefab under a parent object. PlaySfx looks up a clip by sound type
 * in the CSV table and drops finished sources from per-key concurrency lists. It then scans the
 * effect pool round-robin from a moving cursor for an idle source. Block-hit sounds use their own
 * pool and cursor. Each hit registers a callback that lowers the shared playing count and volume
 * sum, and that count sets the volume of later hits. The pools are filled in Start, so play, pause
 * and mute calls only reach sources created there.
 */
using UnityEngine;
using System.Collections.Generic;
//------------------------------------------------------------------------------
public class SoundManager : MonoBehaviour
{
    // 사운드가 동시에 여러개 재생될 때 볼륨 조절을 위한 설정
    public enum SoundHitType
    {
        BBTAN = 0,      // 기본
        Ver1_00 = 1,    // 버전 1 : 볼륨 조절(동시에 1,1)

        Max,
    }
    /// <summary>
    /// Cached instance, filled on first use of Inst.
    /// </summary>
    private static SoundManager m_inst = null;

    public GameObject m_parentAudio;
    public GameObject m_prefabAudio;

    // Logo
    public AudioClip m_audioLogo;
    public float m_volumnLogo;

    // Sfx
    public int m_audioSfxCount;
    /// <summary>
    /// Cursor where the next search for an idle effect source begins; PlaySfx wraps it back to 0
    /// past the end of the pool.
    /// </summary>
    private int m_audioSfxIdx;
    private List<AudioSource> m_audioSfx = new List<AudioSource>();

    // check maxCount
    private Dictionary<int,List<int>> m_checkCountList = new Dictionary<int,List<int>>();

    // Bgm
    private AudioSource m_audioBgm;

    // Hit
    private BlockHitSoundOption m_hitOption = new BlockHitSoundOption();
    public int m_audioHitCount;
    public AudioClip[] m_blockHit;
    private List<AudioSource> m_audioHit = new List<AudioSource>();
    /// <summary>
    /// Holds one callback component per hit source, at the same index as m_audioHit.
    /// </summary>
    private List<WaitAndCallback> m_audioHitCallback = new List<WaitAndCallback>();
    private int m_audioHitIdx;

    // LateUpdate Sfx Out log 체크용
    float timePlaySfxOverLog;
    
    private void Start()
    {
        // Creates effect sources first, then the music source, then hit sources, each named with a
        // two-digit index such as AudioSfx_03.
        for(int i=0; i<m_audioSfxCount; i++)
        {
            GameObject tempObj = NGUITools.AddChild(m_parentAudio, m_prefabAudio);
            tempObj.name = string.Format("AudioSfx_{0:00}", i);
            m_audioSfx.Add(tempObj.GetComponent<AudioSource>());
        }

        {
            GameObject tempObj = NGUITools.AddChild(m_parentAudio, m_prefabAudio);
            tempObj.name = "AudioBgm";
            m_audioBgm = tempObj.GetComponent<AudioSource>();
        }
        
        for (int i = 0; i < m_audioHitCount; i++)
        {
            GameObject tempObj = NGUITools.AddChild(m_parentAudio, m_prefabAudio);
            tempObj.name = string.Format("AudioHit_{0:00}", i);
            m_audioHit.Add(tempObj.GetComponent<AudioSource>());
            m_audioHitCallback.Add(tempObj.GetComponent<WaitAndCallback>());
        }
    }

    public static SoundManager Inst
    {
        get
        {
            // Needs a scene object named SoundManager that carries this component.
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("SoundManager");
                m_inst = go.GetComponent<SoundManager>();
            }

            return m_inst;
        }
    }

    public BlockHitSoundOption hitOption
    {
        get { return m_hitOption; }
    }

    public void StopSfx(int index)
    {
        // Ignores indexes outside the pool, including the -1 that PlaySfx returns on failure.
        if (index >= 0 && index < m_audioSfx.Count)
        {
            m_audioSfx[index].Stop();
        }
    }

    private void LateUpdate()
    {
        // Sfx Out Log 출력 체크용
        if (timePlaySfxOverLog > 0f && Time.time - timePlaySfxOverLog > 5f)
        {
            // Clears the timestamp five seconds after the pool-full error, so PlaySfx can log that
            // error again.
            timePlaySfxOverLog = 0f;
        }
    }

    /// <summary>
    /// Returns the pool index of the source used, or -1 if effects are off, the type is unknown,
    /// the key's maxCount is reached or every source is busy.
    /// </summary>
    public int PlaySfx(Const.SoundType type)
    {
        // 사운드 off
        if (!UserData.Inst.userStuff.sfxOn)
        {
            return -1;
        }

        CSVSoundInfo csv;
        if (!CSVManager.Inst.soundInfo.TryGetValue((int)type, out csv))
        {
            Debug.LogError("[Sound] invalid SoundType : " + type);
            return -1;
        }

        // maxCount 갱신
        if (m_checkCountList.Count > 0)
        {
            // Collects keys to drop after the loop, since removing dictionary entries while
            // enumerating it throws.
            var removeIdxs = new List<int>();
            foreach (var item in m_checkCountList)
            {
                var value = item.Value;
                for(int i=0; i<value.Count; ++i)
                {
                    int idx = value[i];
                    if (!m_audioSfx[idx].isPlaying)
                    {
                        // remove
                        value.RemoveAt(i);
                        // Steps back so the element that shifted into slot i is checked too.
                        i--;
                    }
                }

                if (value.Count == 0)
                {
                    removeIdxs.Add(item.Key);
                }
            }

            for (int i = 0; i < removeIdxs.Count; ++i)
            {
                m_checkCountList.Remove(removeIdxs[i]);
            }
        }

        // 동시재생숫자 체크
        List<int> checkArr;
        // A maxCount of 0 means no limit; with maxCount 2 and two sources still playing this key,
        // the call is refused.
        if (csv.maxCount > 0 &&
            m_checkCountList.TryGetValue(csv.key, out checkArr) &&
            checkArr.Count >= csv.maxCount)
        {
            return -1;
        }

        
        int audioSfxIdx = -1;
        for (int i = 0; i < m_audioSfx.Count; ++i)
        {
            // Wraps the scan, e.g. with 8 sources and cursor 6 it checks 6, 7, 0, 1 and so on.
            int idx = (m_audioSfxIdx + i) % m_audioSfx.Count;
            if (m_audioSfx[idx].isPlaying)
            {
                continue;
            }

            // 할당 가능 리소스 찾음
            audioSfxIdx = idx;
            break;
        }

        // 모든 리소스가 재생중
        if (audioSfxIdx == -1)
        {
            // Logs only once per five-second window.
            if (timePlaySfxOverLog == 0f)
            {
                timePlaySfxOverLog = Time.time;
                Debug.LogError("[Sound] m_audioSfx is playing All!!");
            }
            return -1;
        }
        m_audioSfxIdx = audioSfxIdx;

        // Stops the source before swapping its clip so it restarts cleanly.
        m_audioSfx[m_audioSfxIdx].Stop();
        m_audioSfx[m_audioSfxIdx].clip = csv.clip;
        m_audioSfx[m_audioSfxIdx].volume = csv.volumn;
        m_audioSfx[m_audioSfxIdx].loop = csv.loop;
        m_audioSfx[m_audioSfxIdx].Play();

        // Records the source under csv.key so later calls count it toward maxCount.
        if (csv.maxCount > 0)
        {
            List<int> countList;
            if (m_checkCountList.TryGetValue(csv.key, out countList))
            {
                countList.Add(m_audioSfxIdx);
            }
            else
            {
                countList = new List<int>();
                countList.Add(m_audioSfxIdx);
                m_checkCountList.Add(csv.key, countList);
            }
        }

        int retVal = m_audioSfxIdx;
        // Moves the cursor past the source just used, so the next search starts after it.
        m_audioSfxIdx++;

        if (m_audioSfxIdx >= m_audioSfx.Count)
        {
            m_audioSfxIdx = 0;
        }
        return retVal;
    }

    public void ShowLog()
    {
        // debug
        foreach (var item in m_checkCountList)
        {
            Debug.LogWarning(string.Format("[debug] CheckCountList : {0} - {1}",
                item.Key, item.Value.Count));
        }
    }

    public void PlayBgm(Const.SoundType type)
    {
        // Stops the current music first, so Default or an unknown type leaves silence.
        m_audioBgm.Stop();

        if (type == Const.SoundType.Default)
        {
            return;
        }
        
        CSVSoundInfo csv;
        if (!CSVManager.Inst.soundInfo.TryGetValue((int)type, out csv))
        {
            Debug.LogError("[Sound] invalid SoundType : " + type);
            return;
        }

        // Sets the clip even when music is off, so SetEnableBgm(true) or SetPause(false) can play
        // it later.
        m_audioBgm.clip = csv.clip;
        m_audioBgm.volume = csv.volumn;
        m_audioBgm.loop = csv.loop;

        // 사운드 재생
        // 배경음악 on
        if (!UserData.Inst.userStuff.bgmOn)
        {
            return;
        }

        m_audioBgm.Play();
    }
    
    // 마지막 Lobby <-> Game 이동시 afterPause가 많이 늦게(전체정지) 호출되는 버그 있어서 수정
    public void SetPause(bool pause)
    {
        if (pause)
        {
            m_audioBgm.Pause();

            for (int i = 0; i < m_audioSfx.Count; ++i)
            {
                m_audioSfx[i].Pause();
            }
        }
        else
        {
            // 배경음악
            if (UserData.Inst.userStuff.bgmOn)
            {
                m_audioBgm.Play();
            }

            // 효과음
            if (UserData.Inst.userStuff.sfxOn)
            {
                for (int i = 0; i < m_audioSfx.Count; ++i)
                {
                    // Paused sources report isPlaying as false, so this resumes them.
                    if (!m_audioSfx[i].isPlaying)
                    {
                        m_audioSfx[i].UnPause();
                    }
                }
            }
        }
    }
    
    // 가끔 Lobby <-> Game 이동시 afterPause가 늦게(전체정지) 호출되서 재정의
    public void SetEnableBgm(bool enable)
    {
        if (enable)
        {
            // Plays the current clip without checking the bgmOn setting.
            m_audioBgm.Play();
        }
        else
        {
            m_audioBgm.Stop();
        }
    }

    public void SetEnableSfx(bool enable)
    {
        if (enable)
        {
        }
        else
        {
            // Disabling stops every effect source and resets the cursor; enabling does nothing
            // until the next PlaySfx.
            for (int i = 0; i < m_audioSfx.Count; ++i)
            {
                m_audioSfx[i].Stop();
            }
            m_audioSfxIdx = 0;
        }
    }
    
    public void PlaySoundBlockHit()
    {
        // effect sounds off
        if (!UserData.Inst.userStuff.sfxOn)
        {
            return;
        }

        float crntTime = RealTime.time;
        // Drops hits that come too close together, e.g. lastPlayTime 10.00 and checkIgnoreTime
        // 0.05 ignore a hit at 10.03 and keep 10.00 as the reference.
        if ((crntTime - m_hitOption.lastPlayTime) <= m_hitOption.checkIgnoreTime)
        {
            return;
        }
        m_hitOption.lastPlayTime = crntTime;

        // checkType's numeric value picks the clip from m_blockHit.
        PlayAudioClipHit(m_blockHit[(int)m_hitOption.checkType]);
    }

    private void PlayAudioClipHit(AudioClip clip)
    {
        if (m_hitOption.checkHitPlayingCount > 0)
        {
            int cnt = 0;
            // Lowers the volume by checkVolumnPercent for each full group of hits playing, e.g.
            // threshold 3 and 7 playing give cnt 2, and 10 percent gives (100-20)/100 = 0.8,
            // floored at checkVolumnMin.
            if (m_hitOption.playingCount >= m_hitOption.checkHitPlayingCount)
            {
                cnt = m_hitOption.playingCount / m_hitOption.checkHitPlayingCount;
            }
            float nextVolumn = (100f - 1f * m_hitOption.checkVolumnPercent * cnt) / 100f;
            float fixedVolumn = Mathf.Max(m_hitOption.checkVolumnMin, nextVolumn);
            if (fixedVolumn != m_hitOption.volumn)
            {
                m_hitOption.volumn = fixedVolumn;
            }
        }

        // Reuses sources in strict rotation without checking isPlaying, so the oldest hit is cut
        // off once the pool is full.
        m_audioHit[m_audioHitIdx].Stop();
        m_audioHit[m_audioHitIdx].clip = clip;
        m_audioHit[m_audioHitIdx].volume = m_hitOption.volumn;
        m_audioHit[m_audioHitIdx].Play();

        m_hitOption.playingCount++;
        hitOption.volumnSum += m_hitOption.volumn;

        // Passes the clip length and the volume used, so the end callback subtracts exactly what
        // was added to volumnSum.
        m_audioHitCallback[m_audioHitIdx].SetCallback(clip.length, m_hitOption.volumn, OnCallbackHitSoundEnd);

        m_audioHitIdx++;
        if (m_audioHitIdx >= m_audioHit.Count)
        {
            m_audioHitIdx = 0;
        }
    }

    // 콜백에 static함수만 올 수 있도록, static함수에서 사운드메니저 시스템 호출
    public static void OnCallbackHitSoundEnd(float volumn)
    {
        // Reaches the shared state through Inst because this method is static.
        Inst.hitOption.playingCount--;

        Inst.hitOption.volumnSum -= volumn;
    }

    public void PlaySfxLogo()
    {
        // Reads the saved setting directly with a default of 1 (on), not through UserData.
        bool flag = SecurityPlayerPrefs.GetInt("StuffSfxOn", 1) == 1 ? true : false;
        if (flag)
        {
            // Uses the cursor slot without looking for an idle source and advances the cursor
            // without wrapping.
            m_audioSfx[m_audioSfxIdx].Stop();
            m_audioSfx[m_audioSfxIdx].clip = m_audioLogo;
            m_audioSfx[m_audioSfxIdx].volume = m_volumnLogo;
            m_audioSfx[m_audioSfxIdx].loop = false;
            m_audioSfx[m_audioSfxIdx].Play();
            m_audioSfxIdx++;
        }
    }

    public void SetMute(bool mute)
    {
        // Leaves the hit sources unmuted.
        m_audioBgm.mute = mute;
        for (int i = 0; i < m_audioSfx.Count; ++i)
        {
            m_audioSfx[i].mute = mute;
        }
    }
}
