using System;
using System.Configuration;
using ICCardMatch.Models;

namespace ICCardMatch {
    /// <summary>
    /// 读卡器类型
    /// </summary>
    public enum DeviceType {
        /// <summary>USB 读卡器，通过 MWCard 读卡</summary>
        Normal,
        /// <summary>模拟键盘输入卡号（以回车结束）的读卡器</summary>
        HID
    }

    /// <summary>
    /// 全局变量与设置
    /// </summary>
    public static class SysGlobal {
        /// <summary>
        /// 登录用户信息，登录成功后设置
        /// </summary>
        public static LoginInfo gLoginInfo = null;

        /// <summary>
        /// 读卡器类型，取自设置 DeviceType
        /// </summary>
        public static DeviceType gDeviceType = (DeviceType)Enum.Parse(typeof(DeviceType), ConfigurationManager.AppSettings["DeviceType"] ?? "Normal", true);

        /// <summary>
        /// 卡号长度，取自设置 CardIDLength：8 为原始 16 进制卡号，其他为补 0 的 10 位卡号
        /// </summary>
        public static int CardIDLength = int.Parse(ConfigurationManager.AppSettings["CardIDLength"] ?? "8");

        /// <summary>
        /// 补0转换：卡号的 4 个字节（与 hex_a 同序）作为一个数，写成 10 位十进制
        /// </summary>
        public static string ToCard10(byte[] snr) {
            uint id = ((uint)snr[0] << 24) | ((uint)snr[1] << 16) | ((uint)snr[2] << 8) | snr[3];
            return id.ToString("D10");
        }
    }
}
