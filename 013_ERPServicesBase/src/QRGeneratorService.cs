/*
 * Turns a JSON list of comma-separated label and value strings into a PNG QR code, or null when no
 * item is usable.
 */
using QRCoder;
using System;
using System.Collections.Generic;

namespace ERP.Services.Base
{
    public class QRGeneratorService
    {
        public byte[] GetQRImage(string data)
        {
            using var qrGenerator = new QRCodeGenerator();

            var dataDict = Fennetix.Common.Serialization.JsonSerialization.Deserialize<List<string>>(data);
            string dataString = string.Empty;
            foreach (var item in dataDict)
            {
                // Only items with exactly one comma count: ["Total,100","x"] yields "Total:
                // 100\r\n" and skips "x".
                var arr = item.Split(',');
                if (arr.Length == 2)
                {
                    dataString += $"{arr[0]}: {arr[1]}\r\n";
                }
            }

            if (string.IsNullOrEmpty(dataString))
            {
                return null;
            }

            var qrCodeData = qrGenerator.CreateQrCode(dataString, QRCodeGenerator.ECCLevel.L, false, false);
            var qrCode = new PngByteQRCode(qrCodeData);
            // Draws 20 pixels per module, with a quiet zone.
            return qrCode.GetGraphic(20, true);
        }

    }
}
