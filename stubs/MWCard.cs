// Stand-in for the USB IC-card reader's API (Wish.Card.MWCard): the reader is a device that cannot
// be had here. The card on the reader is read from the text file named by the environment variable
// MWCARD_READER_FILE: no variable or no file = no reader; an empty file = no card on the reader;
// 8 hex characters = that card's 4 UID bytes (A8451572 gives A8 45 15 72). Writing or emptying the
// file is placing or lifting a card.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Wish.Card {
    public static class MWCard {
        private static readonly HashSet<int> sOpenHandles = new HashSet<int>();
        private static int sNextHandle = 1;

        private static string ReaderFile {
            get { return Environment.GetEnvironmentVariable("MWCARD_READER_FILE"); }
        }

        /// <summary>Opens the reader: a handle &gt; 0, or -1 when no reader is connected.</summary>
        public static int rf_init(short port, int baud) {
            string file = ReaderFile;
            if(string.IsNullOrEmpty(file) || !File.Exists(file)) {
                return -1;
            }
            lock(sOpenHandles) {
                sOpenHandles.Add(sNextHandle);
                return sNextHandle++;
            }
        }

        /// <summary>0 and the card's 4 UID bytes in snr when a card lies on the reader; non-zero otherwise.</summary>
        public static short rf_card(int icdev, byte mode, byte[] snr) {
            lock(sOpenHandles) {
                if(!sOpenHandles.Contains(icdev)) {
                    return -1;
                }
            }
            string file = ReaderFile;
            string uid = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
            if(uid.Length != 8) {
                return 1;
            }
            for(int i = 0; i < 4; i++) {
                snr[i] = Convert.ToByte(uid.Substring(i * 2, 2), 16);
            }
            return 0;
        }

        /// <summary>len bytes of src as 2*len upper-case hex ASCII characters in dst.</summary>
        public static short hex_a(byte[] src, byte[] dst, short len) {
            for(int i = 0; i < len; i++) {
                Encoding.ASCII.GetBytes(src[i].ToString("X2"), 0, 2, dst, i * 2);
            }
            return 0;
        }

        public static short rf_halt(int icdev) {
            return 0;
        }

        public static short rf_beep(int icdev, ushort msec) {
            return 0;
        }

        public static short rf_exit(int icdev) {
            lock(sOpenHandles) {
                return sOpenHandles.Remove(icdev) ? (short)0 : (short)-1;
            }
        }
    }
}
