using System.Windows.Interop;
using System.Threading;

namespace Dashboard
{
    /// <summary>
    /// 二重起動防止クラス
    /// </summary>
    class MultipleInstancePreventer
    {
        private Mutex _Mutex;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="aMutexName">Mutex 名</param>
        public MultipleInstancePreventer( string aMutexName )
        {
            // Mutex 生成
            _Mutex = new Mutex( false, aMutexName );
        }

        /// <summary>
        /// 二重起動防止メソッド
        /// プログラムが起動中かどうかを返し、起動していない場合は
        /// 自身を起動中マーキングする。
        /// </summary>
        /// <returns>true: 未起動, false: 起動中</returns>
        public bool Prevent()
        {
            // WaitOne with timeout 0 never blocks. True means this process now owns the mutex and
            // keeps it until Release. False means another holder exists, and the mutex is closed
            // here.
            bool isRun = true;  // ★返却値

            // Mutex が取得できるか確認
            if ( !_Mutex.WaitOne( 0, false ) ) {
                // 解放しておく
                _Mutex.Close();
                _Mutex = null;
                isRun = false;
            }

            // 返却値
            return isRun;
        }

        /// <summary>
        /// 起動済みかチェックして起動中でない場合、起動開始マーカーの解除を行う。
        /// </summary>
        public bool PreventAndRelease()
        {
            // Same test, but ownership is given back at once, so this only checks and leaves no
            // marker behind.
            bool isRun = true;  // ★返却値

            // Mutex が取得できるか確認
            if ( !_Mutex.WaitOne( 0, false ) ) {
                // 解放しておく
                _Mutex.Close();
                _Mutex = null;
                isRun = false;
            }

            // ミューテックスを開放
            if ( _Mutex != null )
            {
                _Mutex.ReleaseMutex();
                _Mutex.Close();
                _Mutex = null;
            }

            // 返却値
            return isRun;
        }

        /// <summary>
        /// 起動開始マーカーを解除する。
        /// </summary>
        public void Release()
        {
            // ReleaseMutex must run on the thread that acquired the mutex, or .NET throws.
            if ( _Mutex != null ) {
                // ミューテックスを開放
                _Mutex.ReleaseMutex();
                _Mutex.Close();
            }
        }

    }
}
