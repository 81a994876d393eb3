// Part of the ZXing.Net.Mobile stand-in: a small PNG encoder (for the barcode image) and a PNG/PGM/PPM reader
// (for the scanner's image file), written here because netstandard2.0 has only raw Deflate.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ZXing.Net.Mobile.Forms
{
    static class Png
    {
        static readonly uint[] tablaCrc = CrearTablaCrc();

        /// <summary>PNG (8-bit RGBA) of BGRA32 pixels, as BarcodeWriterPixelData gives them.</summary>
        public static byte[] DesdeBgra(byte[] bgra, int ancho, int alto)
        {
            var crudo = new byte[alto * (ancho * 4 + 1)];
            int o = 0;
            for (int y = 0; y < alto; y++)
            {
                crudo[o++] = 0; // filter: none
                for (int x = 0; x < ancho; x++)
                {
                    int i = (y * ancho + x) * 4;
                    crudo[o++] = bgra[i + 2];
                    crudo[o++] = bgra[i + 1];
                    crudo[o++] = bgra[i];
                    crudo[o++] = bgra[i + 3];
                }
            }

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            EscribirBE(ihdr, 0, (uint)ancho);
            EscribirBE(ihdr, 4, (uint)alto);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 6;  // colour type: RGBA
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", Zlib(crudo));
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte[] Zlib(byte[] datos)
        {
            var salida = new MemoryStream();
            salida.WriteByte(0x78);
            salida.WriteByte(0x9C);
            using (var deflate = new DeflateStream(salida, CompressionLevel.Optimal, true))
                deflate.Write(datos, 0, datos.Length);
            uint a = 1, b = 0;
            foreach (var d in datos)
            {
                a = (a + d) % 65521;
                b = (b + a) % 65521;
            }
            var adler = new byte[4];
            EscribirBE(adler, 0, (b << 16) | a);
            salida.Write(adler, 0, 4);
            return salida.ToArray();
        }

        static void Chunk(Stream s, string tipo, byte[] datos)
        {
            var cabecera = new byte[8];
            EscribirBE(cabecera, 0, (uint)datos.Length);
            Encoding.ASCII.GetBytes(tipo, 0, 4, cabecera, 4);
            s.Write(cabecera, 0, 8);
            s.Write(datos, 0, datos.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8; i++) crc = tablaCrc[(crc ^ cabecera[i]) & 0xFF] ^ (crc >> 8);
            foreach (var d in datos) crc = tablaCrc[(crc ^ d) & 0xFF] ^ (crc >> 8);
            var fin = new byte[4];
            EscribirBE(fin, 0, crc ^ 0xFFFFFFFF);
            s.Write(fin, 0, 4);
        }

        static uint[] CrearTablaCrc()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        static void EscribirBE(byte[] b, int o, uint v)
        {
            b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
        }

        static int LeerBE(byte[] b, int o) => (b[o] << 24) | (b[o + 1] << 16) | (b[o + 2] << 8) | b[o + 3];

        /// <summary>Reads a PNG (8-bit, not interlaced) or a binary PGM/PPM file into one grey byte per pixel.</summary>
        public static byte[] LeerGris(byte[] archivo, out int ancho, out int alto)
        {
            // The format is told only from the first bytes: the PNG signature's start, or
            // "P5"/"P6" for binary PGM/PPM. Plain-text PNM (P2/P3) and every other format throw
            // NotSupportedException.
            if (archivo.Length > 8 && archivo[0] == 137 && archivo[1] == 'P' && archivo[2] == 'N' && archivo[3] == 'G')
                return LeerPng(archivo, out ancho, out alto);
            if (archivo.Length > 2 && archivo[0] == 'P' && (archivo[1] == '5' || archivo[1] == '6'))
                return LeerPnm(archivo, out ancho, out alto);
            throw new NotSupportedException("The scanner reads PNG, PGM (P5) or PPM (P6) images only.");
        }

        static byte[] LeerPng(byte[] archivo, out int ancho, out int alto)
        {
            ancho = alto = 0;
            int profundidad = 0, tipoColor = 0, entrelazado = 0;
            byte[] paleta = null;
            var idat = new MemoryStream();
            // Chunks are walked by their length fields, and their CRCs are not checked. Chunks
            // other than IHDR, PLTE, IDAT and IEND are skipped. A file with no IHDR keeps depth 0
            // and is refused just below.
            for (int o = 8; o + 8 <= archivo.Length;)
            {
                int largo = LeerBE(archivo, o);
                var tipo = Encoding.ASCII.GetString(archivo, o + 4, 4);
                int d = o + 8;
                if (tipo == "IHDR")
                {
                    ancho = LeerBE(archivo, d);
                    alto = LeerBE(archivo, d + 4);
                    profundidad = archivo[d + 8];
                    tipoColor = archivo[d + 9];
                    entrelazado = archivo[d + 12];
                }
                else if (tipo == "PLTE")
                {
                    paleta = new byte[largo];
                    Array.Copy(archivo, d, paleta, 0, largo);
                }
                else if (tipo == "IDAT")
                    idat.Write(archivo, d, largo);
                else if (tipo == "IEND")
                    break;
                o = d + largo + 4;
            }
            if (profundidad != 8 || entrelazado != 0)
                throw new NotSupportedException("The scanner reads 8-bit, non-interlaced PNG images only.");

            int canales;
            switch (tipoColor)
            {
                case 0: canales = 1; break;
                case 2: canales = 3; break;
                case 3: canales = 1; break;
                case 4: canales = 2; break;
                case 6: canales = 4; break;
                default: throw new NotSupportedException("Unknown PNG colour type " + tipoColor);
            }

            int fila = ancho * canales;
            var crudo = new byte[alto * (fila + 1)];
            idat.Position = 2; // zlib header; the Adler-32 trailer is not read
            using (var inflate = new DeflateStream(idat, CompressionMode.Decompress))
            {
                int leidos = 0, n;
                while (leidos < crudo.Length && (n = inflate.Read(crudo, leidos, crudo.Length - leidos)) > 0)
                    leidos += n;
            }

            var pixeles = new byte[alto * fila];
            for (int y = 0; y < alto; y++)
            {
                int filtro = crudo[y * (fila + 1)];
                int src = y * (fila + 1) + 1, dst = y * fila;
                for (int x = 0; x < fila; x++)
                {
                    int a = x >= canales ? pixeles[dst + x - canales] : 0;
                    int b = y > 0 ? pixeles[dst - fila + x] : 0;
                    int c = x >= canales && y > 0 ? pixeles[dst - fila + x - canales] : 0;
                    int v = crudo[src + x];
                    switch (filtro)
                    {
                        case 1: v += a; break;
                        case 2: v += b; break;
                        case 3: v += (a + b) / 2; break;
                        case 4:
                            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                            v += pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                            break;
                    }
                    pixeles[dst + x] = (byte)v;
                }
            }

            var gris = new byte[ancho * alto];
            for (int i = 0; i < gris.Length; i++)
            {
                int r, g, b, alfa = 255;
                int o = i * canales;
                switch (tipoColor)
                {
                    case 0: r = g = b = pixeles[o]; break;
                    case 3: r = paleta[pixeles[o] * 3]; g = paleta[pixeles[o] * 3 + 1]; b = paleta[pixeles[o] * 3 + 2]; break;
                    case 4: r = g = b = pixeles[o]; alfa = pixeles[o + 1]; break;
                    default: r = pixeles[o]; g = pixeles[o + 1]; b = pixeles[o + 2]; if (canales == 4) alfa = pixeles[o + 3]; break;
                }
                int lum = (r * 299 + g * 587 + b * 114) / 1000;
                gris[i] = (byte)((lum * alfa + 255 * (255 - alfa)) / 255); // transparent is white paper
            }
            return gris;
        }

        static byte[] LeerPnm(byte[] archivo, out int ancho, out int alto)
        {
            bool color = archivo[1] == '6';
            int o = 2;
            ancho = Numero(archivo, ref o);
            alto = Numero(archivo, ref o);
            int maximo = Numero(archivo, ref o);
            o++; // the single whitespace before the pixels
            if (maximo > 255)
                throw new NotSupportedException("The scanner reads 8-bit PGM/PPM images only.");
            var gris = new byte[ancho * alto];
            for (int i = 0; i < gris.Length; i++)
            {
                int lum = color
                    ? (archivo[o + i * 3] * 299 + archivo[o + i * 3 + 1] * 587 + archivo[o + i * 3 + 2] * 114) / 1000
                    : archivo[o + i];
                gris[i] = (byte)(lum * 255 / maximo);
            }
            return gris;
        }

        static int Numero(byte[] b, ref int o)
        {
            while (true)
            {
                if (b[o] == '#')
                    while (b[o] != '\n') o++;
                else if (char.IsWhiteSpace((char)b[o]))
                    o++;
                else
                    break;
            }
            int n = 0;
            while (b[o] >= '0' && b[o] <= '9')
                n = n * 10 + (b[o++] - '0');
            return n;
        }
    }
}
