using System.Media;

namespace Galvefen
{
    /// <summary>
    /// Flag values for sound playback calls; some entries combine bits, for example SND_RESOURCE
    /// includes SND_MEMORY (0x0004).
    /// </summary>
    public enum EnumPlaySound
    {
        SND_SYNC = 0x0000,  /* 동기적 재생 */
        SND_ASYNC = 0x0001,  /* 비동기적 재생 */
        SND_NODEFAULT = 0x0002,  /* 기본 소리를 재생하지 않음 */
        SND_MEMORY = 0x0004,  /* pszSound 는 메모리파일이다 */
        SND_LOOP = 0x0008,  /* 반복해서 재생 */
        SND_NOSTOP = 0x0010,  /* 소리가 재생 중일 때 재생하지 않음 */
        SND_NOWAIT = 0x00002000,  /* 드라이버 버퍼나 하드웨어가 사용 중일 때 재생하지 않음 */
        SND_ALIAS = 0x00010000,  /* pszSound 는 레지스트리 엔트리 사운드 이름이다. */
        SND_ALIAS_ID = 0x00110000,  /* pszSound 는 중앙 값을 묶은 WAVE 파일이다 */
        SND_FILENAME = 0x00020000,  /* pszSound 는 파일 이름이다 */
        SND_RESOURCE = 0x00040004,  /* pszSound 는 실행파일에 포함되어 있는 리소스다 */
        SND_PURGE = 0x40,    /* 실행되고 있는 소리 정지 */
        SND_APPLICATION = 0x80     /* 프로그램으로 부터 지정된 소리 */
    }

    /// <summary>
    /// Window show commands; several names share a value, and SW_MAX equals the highest command,
    /// 11.
    /// </summary>
    public enum EnumShowWindow
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1,
        SW_NORMAL = 1,
        SW_SHOWMINIMIZED = 2,
        SW_SHOWMAXIMIZED = 3,
        SW_MAXIMIZE = 3,
        SW_SHOWNOACTIVATE = 4,
        SW_SHOW = 5,
        SW_MINIMIZE = 6,
        SW_SHOWMINNOACTIVE = 7,
        SW_SHOWNA = 8,
        SW_RESTORE = 9,
        SW_SHOWDEFAULT = 10,
        SW_FORCEMINIMIZE = 11,
        SW_MAX = 11
    }
}
