/*
 * Backs a logon popup with a desktop title and the entered password, both bindable. It also
 * exposes an MD5 hex hash of that password, computed on each read. No other state is kept.
 */
#region

using FrameworkTools;
using System.Security.Cryptography;
using System.Text;


#endregion

namespace DesktopManager.Popups.ViewModels
{
    public class LogOnDesktopViewModel : ViewModelBase
    {
        #region private class

        private string _title;
        private string _password;

        #endregion

        public LogOnDesktopViewModel()
        {
        }

        #region Properties

        public string DesktopTitle
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged(() => DesktopTitle);
            }
        }

        public string DesktopPwd
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                RaisePropertyChanged(() => DesktopPwd);
            }
        }

        /// <summary>
        /// Recomputed on every get from the current _password; nothing is cached.
        /// </summary>
        public string PasswordEncryptMD5
        {
            get
            {
                // A null or empty password gives an empty string rather than the hash of empty
                // input.
                if (string.IsNullOrEmpty(_password)) return string.Empty;
                MD5 md5 = MD5.Create();
                md5.Initialize();

                // MD5 always produces 16 bytes here, taken from the UTF-8 encoding of the text.
                byte[] hashbyte = md5.ComputeHash(Encoding.UTF8.GetBytes(_password));
                StringBuilder stringBuilder = new StringBuilder();
                for (int i = 0; i < hashbyte.Length; i++)
                {
                    // "X2" writes each byte as two upper-case hex digits with a leading zero, so
                    // byte 10 becomes "0A". The 16 bytes give a 32-character result.
                    stringBuilder.Append(hashbyte[i].ToString("X2"));
                }
                return stringBuilder.ToString();
            }
        }

        #endregion
    }
}
