/*
 * Parses a text file of levels line by line into char grids indexed [column, row] and keeps them
 * in a list. Each level needs a "<Level " line whose second and third quoted values give width and
 * height, then one "<L>" row per line, then "</Level>". GetCopy hands out an element-by-element
 * copy, so play can change a grid without touching the stored map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CustomAvatarAnimationSample {
    public class SokobanMaps {

        List<char[,]> _mapas = new List<char[,]>();
        public List<char[,]> Mapas { get { return _mapas; } }

        /// <summary>
        /// Copies cell by cell into a new array of the same size, leaving the stored grid
        /// unchanged.
        /// </summary>
        public char[,] GetCopy(int idMap) {
            char[,] mapa = _mapas[idMap];
            char[,] copia = new char[mapa.GetLength(0), mapa.GetLength(1)];

            for (int i = 0; i < mapa.GetLength(0); i++)
                for (int j = 0; j < mapa.GetLength(1); j++)
                    copia[i, j] = mapa[i, j];

            return copia;

        }

        public void LoadFromFile(string file) {
            using TextReader tr = new StreamReader(file);
          
            string linea;
            
            char[,] newLevel = new char[1,1];
            int _coord = 0;
            while ((linea = tr.ReadLine()) != null) {
                if (linea.Contains("<Level ")) {
                    int c1, c2;
                    // Skips the first two quote marks and takes the third as the opening quote:
                    // for <Level a="1" b="5" c="3">, width is "5" and height is "3".
                    c1 = linea.IndexOf('"', linea.IndexOf('"', linea.IndexOf('"') + 1) + 1);
                    c2 = linea.IndexOf('"', c1 + 1);
                    string ancho, alto;
                    ancho = linea.Substring(c1 + 1, c2 - c1 - 1);
                    c1 = linea.IndexOf('"', c2 + 1);
                    c2 = linea.IndexOf('"', c1 + 1);
                    alto = linea.Substring(c1 + 1, c2 - c1 - 1);
                    newLevel = new char[int.Parse(ancho), int.Parse(alto)];
                    // Filling with spaces pads rows shorter than the width.
                    for (int i = 0; i < newLevel.GetLength(1); i++)
                        for (int j = 0; j < newLevel.GetLength(0); j++) newLevel[j, i] = ' ';
                    _coord = 0;
                }
                if (linea.Contains("<L>")) {
                    int c1, c2;
                    c1 = linea.IndexOf("<L>") + 3;
                    c2 = linea.IndexOf("</L>");
                    // Copies each character between <L> and </L> into column i of the current row:
                    // "#.$#" fills columns 0 to 3 of row _coord.
                    for (int i = 0; i < c2 - c1; i++) {
                        newLevel[i, _coord] = linea[c1 + i];
                    }
                    _coord += 1;

                }
                if (linea.Contains("</Level>")) {
                    _mapas.Add(newLevel);
                }
            }
            tr.Close();
        }

    }
}
