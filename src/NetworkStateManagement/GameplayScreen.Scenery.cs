/*
 * Builds the roadside scenery, terrain points and obstacle layout for the current track. A first
 * pass walks the left road edge from its last sample down to sample 1. Each time that edge has
 * moved more than 1200 units, the pass appends a ten-point cross-section to posicionesterreno:
 * four outer left points, the two road edges and four outer right points. The section heights
 * drift slowly, and the ground sinks on terrain types 7 and 8. A second pass walks the collision
 * polygons forward and reads those sections back from the end of the list. It places trees, side
 * models, barriers, flags, ground cover, rocks and obstacles into the instances and arboles lists,
 * registers colliders with Colisionobjetos, and records running counts per polygon in objetos and
 * objetosarbol. Every random source is seeded from a constant or a ScreenManager setting, so the
 * same settings rebuild the same layout, and the terrain mesh is loaded last from the finished
 * point list.
 */
using System;
using System.Collections.Generic;
using InstancedModelSample;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace NetworkStateManagement
{
  /// <summary>
  /// This screen implements the actual game logic.
  /// </summary>
  public partial class GameplayScreen : GameScreen
  {
    /// <summary>
    /// Rebuilds instances, arboles, objetos, objetosarbol and posicionesterreno from scratch, but
    /// only appends to listatunel and listaarboles. It also counts the numerotunel and numerorocas
    /// fields down in place, so a second call starts from changed values. colision, izquierda,
    /// derecha and the ScreenManager per-sample arrays must be filled first, and tipoterreno must
    /// be indexable over the sample range used.
    /// </summary>
    public void calculararboles()
    {
      int i;
      // Reseeding the shared generator on Edificios with a fixed seed keeps any draws made from it
      // the same from one build to the next.
      Edificios.random = new Random(0);
      for (i = 0; i < instancedModel.Length; i++)
      {
        // One list per instanced model; the outer arrays must already be allocated with their
        // final lengths.
        instances[i] = new List<Edificios>();
        
      }
      for (i = 0; i < arboles.Length; i++)
      {
        arboles[i] = new List<Edificios>();

      }
      for (i = 0; i < objetos.Length; i++)
      {
        // objetos and objetosarbol later receive one running count per polygon, so they start
        // empty here.
        objetos[i] = new List<int>();

      }
      for (i = 0; i < objetosarbol.Length; i++)
      {
        objetosarbol[i] = new List<int>();

      }
      posicionesterreno = new List<Vector3>();

      // random2 drives the marker margins and the ground-cover draws. random, seeded 1, serves
      // only the segment loop below and is reseeded before the placement pass.
      Random random2 = new Random(0);
      random = new Random(1);

      bool obs = true;
      // Obstacles follow the menu setting, but race types 2 and 3 turn them off regardless; obs
      // also gates the rocks on the road grid.
      obs = ScreenManager.obstaculos;
      if (ScreenManager.tipocarrera == 2||ScreenManager.tipocarrera==3)
        obs = false;
      bool girar20 = false;

      bool girar17 = false;
      // Per-model counters, bumped as items are added and copied into objetos and objetosarbol
      // after each polygon.
      int[] numeroarboles = new int[instances.Length];
      int[] numeroarboles2 = new int[arboles.Length];
      // numerotunel2 is the length in polygons of one tunnel segment, and numerotunel3 is the
      // total that all tunnels take. Example: 1000 polygons, densidadtunel 10 and numerotunel 2
      // give segments of 1000*10/200 = 50 polygons and 100 in total. Integer division rounds down,
      // and numerotunel must be nonzero.
      int numerotunel2 = colision.containedPolys.Count * densidadtunel / (100 * numerotunel);
      int numerotunel3 = numerotunel2 * numerotunel;
      // Start and end polygon index of each tunnel segment, filled from the last slot downward as
      // segments are drawn.
      int[] listatunel1 = new int[numerotunel];
      int[] listatunel2 = new int[numerotunel];

      //Montañas Derecha
      int numerorocasDer2 = colision.containedPolys.Count * densidadrocasDer / (100 * numerorocasDer);
      // Same scheme for right-side rock segments: one segment length, a total budget, and arrays
      // of start and end indices.
      int numerorocasDer3 = numerorocasDer2 * numerorocasDer;
      int[] listarocasDer1 = new int[numerorocasDer];
      int[] listarocasDer2 = new int[numerorocasDer];

      //Montañas Izquierda
      int numerorocasIzq2 = colision.containedPolys.Count * densidadrocasIzq / (100 * numerorocasIzq);
      int numerorocasIzq3 = numerorocasIzq2 * numerorocasIzq;
      int[] listarocasIzq1 = new int[numerorocasIzq];
      int[] listarocasIzq2 = new int[numerorocasIzq];

      //Montañas dos lados
      int numerorocasdoslados2 = colision.containedPolys.Count * densidadrocasdoslados / (100 * numerorocasdoslados);
      int numerorocasdoslados3 = numerorocasdoslados2 * numerorocasdoslados;
      int[] listarocasdoslados1 = new int[numerorocasdoslados];
      int[] listarocasdoslados2 = new int[numerorocasdoslados];

      //Pradoqueditos
      int numeroprado2 = colision.containedPolys.Count * densidadprado / (100 * numeroprado);
      int numeroprado3 = numeroprado2 * numeroprado;
      int[] listaprado1 = new int[numeroprado];
      int[] listaprado2 = new int[numeroprado];

      // tamanin is the range the segment draws are taken from; it shrinks only when a segment is
      // placed. border holds off new tunnels after one is placed.
      int tamanin = colision.containedPolys.Count;
      int border = 0;

      // The cumulative ranges give each feature a chance proportional to the polygons it still
      // needs. Example: with 100 tunnel polygons and 200 right-rock polygons left in a range of
      // 1000, a draw below 100 starts a tunnel and a draw from 100 to 299 starts rocks. A hit
      // records the segment, jumps i past it and shrinks both its budget and tamanin, so segments
      // do not overlap; a miss just moves on.
      for (i = 0; i < colision.containedPolys.Count; i++)
      {
        int creartunel = 0;
        // With border below 1 the whole range is drawn from. Otherwise the draw starts at
        // numerotunel3, which excludes tunnels. A tunnel sets border to 20, and only the lengths
        // of later non-tunnel segments lower it, so the next tunnel waits until at least 20
        // polygons of other features are placed.
        if (border < 1)
        {
          creartunel = random.Next(0, tamanin);
        }
        else
        {
          creartunel = random.Next(numerotunel3, tamanin);
        }
        if (creartunel < numerotunel3)
        {
          // Segments are stored at the slot given by the remaining count, which then drops by one,
          // so the arrays fill from the end toward index 0.
          listatunel1[numerotunel - 1] = i;
          listatunel2[numerotunel - 1] = i + numerotunel2;
          i = i + numerotunel2;
          tamanin = tamanin - numerotunel2;
          numerotunel3 = numerotunel3 - numerotunel2;
          numerotunel--;
          border = 20;
        }
        else if (creartunel < numerotunel3 + numerorocasDer3)
        {
          listarocasDer1[numerorocasDer - 1] = i;
          listarocasDer2[numerorocasDer - 1] = i + numerorocasDer2;
          i = i + numerorocasDer2;
          // Non-tunnel segments use up the tunnel cool-down by their own length.
          border = border - numerorocasDer2;
          tamanin = tamanin - numerorocasDer2;
          numerorocasDer3 = numerorocasDer3 - numerorocasDer2;
          numerorocasDer--;
        }
        else if (creartunel < numerotunel3 + numerorocasDer3 + numerorocasIzq3)
        {
          listarocasIzq1[numerorocasIzq - 1] = i;
          listarocasIzq2[numerorocasIzq - 1] = i + numerorocasIzq2;
          i = i + numerorocasIzq2;
          border = border - numerorocasIzq2;
          tamanin = tamanin - numerorocasIzq2;
          numerorocasIzq3 = numerorocasIzq3 - numerorocasIzq2;
          numerorocasIzq--;

        }
        else if (creartunel < numerotunel3 + numerorocasDer3 + numerorocasIzq3 + numerorocasdoslados3)
        {
          listarocasdoslados1[numerorocasdoslados - 1] = i;
          listarocasdoslados2[numerorocasdoslados - 1] = i + numerorocasdoslados2;
          i = i + numerorocasdoslados2;
          border = border - numerorocasdoslados2;
          tamanin = tamanin - numerorocasdoslados2;
          numerorocasdoslados3 = numerorocasdoslados3 - numerorocasdoslados2;
          numerorocasdoslados--;

        }
        else if (creartunel < numerotunel3 + numerorocasDer3 + numerorocasIzq3 + numerorocasdoslados3 + numeroprado3)
        {
          listaprado1[numeroprado - 1] = i;
          listaprado2[numeroprado - 1] = i + numeroprado2;
          i = i + numeroprado2;
          border = border - numeroprado2;
          tamanin = tamanin - numeroprado2;
          numeroprado3 = numeroprado3 - numeroprado2;
          numeroprado--;

        }
      }
      // State carried between polygons in the placement pass. tuneles marks tunnel or sunken
      // ground, poner16 and poner17 mark a side model on the innermost right or left point,
      // poner20 marks type 5 ground, and poner3 alternates the flag side.
      bool tuneles = false;
      bool poner17 = false;
      bool poner16 = false;
      bool poner20 = false;
      bool poner3 = false;

      // Last positions at which each kind of spaced item was placed; each starts at the origin, so
      // the first distance check measures from there.
      Vector3 ultimoarb2 = Vector3.Zero;
      int iniciorejilla = 0;
      Vector3 ultimabarrera2 = Vector3.Zero;
      Vector3 ultimabarrera = Vector3.Zero;
      Vector3 ultimabandera = Vector3.Zero;
      Vector3 ultimocentro = Vector3.Zero;
      // Counts of ten-point sections used so far by the tree pass and the ground-cover pass.
      // Section k occupies posicionesterreno indices Count-10(k+1) to Count-1-10k.
      int seccionarboles = 0;
      int seccionsuelo = 0;
      Vector3 ultimoarb = Vector3.Zero;
      int poneraunarb = 0;
      int puntoseccion = 0;
      for (i = 0; i < numeroarboles.Length; i++)
      {
        numeroarboles[i] = 0;
      }
      for (i = 0; i < numeroarboles2.Length; i++)
      {
        numeroarboles2[i] = 0;
      }
      Vector3 backupsueloizq = Vector3.Zero;
      // contadoralt (left) and contadoralt3 (right) are the per-step height of the outer terrain.
      // Each walks 100 per section toward its target, contadoralt2 or contadoralt4. All four start
      // at 100, so nothing moves until a target changes.
      float contadoralt = 100f;
      float contadoralt2 = 100f;
      float contadoralt3 = 100f;
      float contadoralt4 = 100f;
      Random random3;
      Random random4;
      bool cambiarsig = false;

      // Each height generator has its own seed from ScreenManager, so changing one ground setting
      // only changes the drift drawn from that source.
      random3 = new Random(ScreenManager.tiposuelo1);
      random4 = new Random(ScreenManager.tiposuelo2);
      Random random5 = new Random(ScreenManager.nivel);
      // In series races the side-model draws are seeded from the level listed for the current
      // series entry instead of the single level.
      if (ScreenManager.tipocarrera == 1)
        random5 = new Random(ScreenManager.listanivel[ScreenManager.serie]);
      // puntosterreno gets the current section number for every sample. Entries are appended while
      // i counts down, so entry k belongs to sample Count-1-k, and the sample that opens a section
      // still gets the old number.
      puntosterreno = new List<int>();
      int serie = 0;
      // Vertical offsets added to every point of a section: posicionzona sinks type-7 ground and
      // posicionzona2 sinks type-8 ground. A value of -1 means not sunk.
      Vector3 posicionzona = new Vector3(0, -1f, 0);
      Vector3 posicionzona2 = new Vector3(0, -1f, 0);
      // Ends of each type-8 stretch. listaquitar and listaquitar3 take the low-index end's right
      // edge and index; listaquitar2 and listaquitar4 take the high-index end's left edge and
      // index. Entry k of each list must describe the same stretch for the water placement below.
      List<Vector3> listaquitar = new List<Vector3>();       
      List<Vector3> listaquitar2 = new List<Vector3>();
      List<int> listaquitar3 = new List<int>();
      List<int> listaquitar4 = new List<int>();
      float offset = 600f;
      // Marker samples for three ground variants, chosen at random along the left edge. The lists
      // ending in 2 later hold each marker minus its margin, and lists 4, 5 and 6 hold marker plus
      // margin.
      List<int> listalagoacerolluvia = new List<int>();
      List<int> listalagoacerolluvia2 = new List<int>();
      List<int> listalagoagualluvia = new List<int>();
      List<int> listalagoagualluvia2 = new List<int>();
      List<int> listabosquenocheini = new List<int>();
      List<int> listabosquenocheini2 = new List<int>();
      List<int> listabosquenocheini4 = new List<int>();
      List<int> listabosquenocheini5 = new List<int>();
      List<int> listabosquenocheini6 = new List<int>();
      // random6 repeats the level seed, so the marker positions depend only on the level.
      Random random6 = new Random(ScreenManager.nivel);
      // billboards counts the sections opened; its parity sets the starting phase of the
      // alternating model-16 placement.
      int billboards = 0;
      // Walks samples from the last down to 1, so sections are appended in descending sample
      // order. The placement pass walks upward and reads them back from the end of the list.
      // Sample 0 never opens a section.
      for (i = izquierda.Count - 1; i > 0; i--)
      {
        // numalea falls in 0 to 499. That gives a 3 in 500 chance of a listalagoacerolluvia
        // marker, 3 in 500 for listalagoagualluvia and 1 in 500 for listabosquenocheini.
        int numalea = random6.Next(0, 500);
        if(numalea<3)
        listalagoacerolluvia.Add(i);
        else if (numalea < 6)
          listalagoagualluvia.Add(i);

        if (numalea == 6)
          listabosquenocheini.Add(i);
        // The bounds keep i-10 and i+2 inside tipoterreno; samples near either end are never sunk.
        if (i > 11 && i < izquierda.Count - 10)
        {
          // Inside a type-7 stretch the offset deepens 500 per sample and stops at -5501. Within
          // ten samples of the stretch's low-index end it nets +500 per sample. It is capped at
          // -100 unless both samples two away are type 7, and anywhere else it snaps back to -1.
          // Example: entering a long stretch it stays -1 for two samples, then reads -501, -1001,
          // -1501.
          if (ScreenManager.tipoterreno[i] == 7 )
          {
            if (posicionzona.Y > -5500)
            {
              posicionzona.Y = posicionzona.Y - 500;
            }

          }
          if (!(ScreenManager.tipoterreno[i - 10] == 7))
          {
            if (posicionzona.Y < -1)
            {
              posicionzona.Y = posicionzona.Y + 1000;
            }
          }
          if (ScreenManager.tipoterreno[i - 2] == 7 && ScreenManager.tipoterreno[i + 2] == 7)
          {
            if (posicionzona.Y > -100)
              posicionzona.Y = -100;

          }
          else
            posicionzona.Y = -1f;
          // Same shaping for type-8 ground in posicionzona2, which also lifts the outer points
          // further down.
          if (ScreenManager.tipoterreno[i] == 8)
          {
            if (posicionzona2.Y > -5500)
            {
              posicionzona2.Y = posicionzona2.Y - 500;
            }

          }
          if (!(ScreenManager.tipoterreno[i - 10] == 8))
          {
            if (posicionzona2.Y < -1)
            {
              posicionzona2.Y = posicionzona2.Y + 1000;
            }
          }
          if (ScreenManager.tipoterreno[i - 2] == 8 && ScreenManager.tipoterreno[i + 2] == 8)
          {
            if (posicionzona2.Y > -100)
              posicionzona2.Y = -100;
          }
          else
            posicionzona2.Y = -1f;
        }
        
        puntosterreno.Add(serie);
        // A new section opens once the left edge is more than 1200 units from where the last one
        // opened.
        if (Vector3.Distance(backupsueloizq, izquierda[i]) > 1200f)
        {
          serie++;
          billboards++;
          // Once a height has reached its target, there is a 1 in 25 chance per section of a new
          // target from -1100 to 3000 in steps of 100. Otherwise the height moves 100 toward its
          // target. Example: at 100 with a new target of 400, it arrives after three sections.
          if (contadoralt == contadoralt2)
          {
            int cambiar = random3.Next(0, 25);
            if (cambiar == 0)
            {
              contadoralt2 = random3.Next(-11, 31);
              contadoralt2 = contadoralt2 * 100;
            }
          }
          else if (contadoralt < contadoralt2)
          {
            contadoralt += 100;
          }
          else
          {
            contadoralt -= 100;
          }
          // The right side uses its own generator, so the two sides drift independently.
          if (contadoralt3 == contadoralt4)
          {
            int cambiar = random4.Next(0, 25);
            if (cambiar == 0)
            {
              contadoralt4 = random4.Next(-11, 31);
              contadoralt4 = contadoralt4 * 100;
            }
          }
          else if (contadoralt3 < contadoralt4)
          {
            contadoralt3 += 100;
          }
          else
          {
            contadoralt3 -= 100;
          }
          if (i > 21 && i < izquierda.Count - 30)
          {

              // Within 20 samples of type-8 ground both targets become 0, so the outer heights
              // walk back toward level.
              if (ScreenManager.tipoterreno[i - 20] == 8 || ScreenManager.tipoterreno[i + 20] == 8)
              {
                contadoralt4 = 0;
                contadoralt2 = 0;
              }


          }
          backupsueloizq = izquierda[i];
          // The outward step is 1.7 times the road width, raised to at least 2600. Outer point j
          // sits j^1.5 steps out: 1, 2.83, 5.2 and 8. With a road 1000 wide the step becomes 2600
          // and the outermost point lies 20800 units from the edge.
          Vector3 metiriniciospuntos = (derecha[i] - izquierda[i]);
          metiriniciospuntos *= 1.7f;
          if (metiriniciospuntos.Length() < 2600)
          {
            metiriniciospuntos.Normalize();
            metiriniciospuntos *= 2600f;
          }
          // Left points are added from outermost (j=4) inward and rise by contadoralt per step.
          // The outermost point reuses the j=3 height, so the two outer left points share a
          // height.
          for (int j = 4; j > 0; j--)
          {
            Vector3 derperspec;
            derperspec = izquierda[i] - metiriniciospuntos * (float)Math.Pow(j, 1.5) + new Vector3(0, contadoralt * j, 0);

            if (j == 4)
            {
              derperspec = izquierda[i] - metiriniciospuntos * (float)Math.Pow(j, 1.5) + new Vector3(0, contadoralt * 3, 0);

            }
            // In a deep type-8 zone the two outer points are set to road height minus the zone
            // offset. Adding posicionzona2 on the next line cancels that, leaving them at road
            // height plus posicionzona while the inner points sink. The left side tests for below
            // -200 and the right side for below -100.
            if (j > 2)
            {
              if (posicionzona2.Y < -200)
              {
                derperspec.Y = izquierda[i].Y - posicionzona2.Y;
              }
            }
            // The order within a section is fixed: left j=4..1, left edge, right edge, right
            // j=1..4. Later code finds points by their offset from the section end, so reordering
            // these appends breaks placement.
            posicionesterreno.Add(posicionzona + posicionzona2 + derperspec);

            // Both cameras receive the same four rows per section: the innermost outer points and
            // the two road edges.
            if (j == 1)
            {
              camera1.izquierda2.Add(posicionzona + posicionzona2 + derperspec);
              camera2.izquierda2.Add(posicionzona + posicionzona2 + derperspec);
            }
          }
          posicionesterreno.Add(posicionzona + posicionzona2 + izquierda[i]);
          camera1.izquierda1.Add(posicionzona + posicionzona2 + izquierda[i]);
          camera2.izquierda1.Add(posicionzona + posicionzona2 + izquierda[i]);

          posicionesterreno.Add(posicionzona + posicionzona2 + derecha[i]);
          camera1.derecha1.Add(posicionzona + posicionzona2 + derecha[i]);
          camera2.derecha1.Add(posicionzona + posicionzona2 + derecha[i]);

          for (int j = 1; j < 5; j++)
          {
            Vector3 izqperspec;
            // The right side subtracts contadoralt3, so a positive height here lowers the ground,
            // the reverse of the left side.
            izqperspec = derecha[i] + metiriniciospuntos * (float)Math.Pow(j, 1.5) - new Vector3(0, contadoralt3 * j, 0);
            if (j == 4)
            {
              izqperspec = derecha[i] + metiriniciospuntos * (float)Math.Pow(j, 1.5) - new Vector3(0, contadoralt3 * 3, 0);

            }
            if (j > 2)
            {
              if (posicionzona2.Y < -100)
              {
                izqperspec.Y = izquierda[i].Y - posicionzona2.Y;
              }
            }
            posicionesterreno.Add(posicionzona + posicionzona2 + izqperspec);
            if (j == 1)
            {
              camera1.derecha2.Add(posicionzona + posicionzona2 + izqperspec);
              camera2.derecha2.Add(posicionzona + posicionzona2 + izqperspec);
            }
          }
        }
        if (i > 0)
        {
          // Low-index end of a type-8 stretch, where the sample below is not type 8; its right
          // edge and index are recorded.
          if (ScreenManager.tipoterreno[i] == 8 && ScreenManager.tipoterreno[i - 1] != 8)
          {

            listaquitar.Add(derecha[i]);
            listaquitar3.Add(i);
          }
        }
        // The first test short-circuits, so i+1 is never read past the last sample.
        if (i == izquierda.Count - 1 || ScreenManager.tipoterreno[i + 1] != 8)
        {
          // Exit of a type-8 stretch: this sample is type 8 and the next one is not, or this is
          // the final sample.
          if (ScreenManager.tipoterreno[i] == 8)
          {

            listaquitar2.Add(izquierda[i]);
            listaquitar4.Add(i);
          }
        }


      }
      // An odd section count starts the alternating model-16 placement on point 4 instead of 5;
      // this only matters when tipocielo is 5.
      if (billboards % 2 == 1)
      {
        cambiarsig = true;
      }
      // Each marker gets one margin of 5 to 24 samples from random2, used on both sides. Example:
      // marker 300 with margin 10 stores 290 in the list ending 2 and 310 in the matching list 4.
      for (i = 0; i < listalagoacerolluvia.Count; i++)
      {
        int margen = random2.Next(5, 25);
        listalagoacerolluvia2.Add(listalagoacerolluvia[i] - margen);
        listabosquenocheini4.Add(listalagoacerolluvia[i] + margen);
      }
      for (i = 0; i < listalagoagualluvia.Count; i++)
      {
        int margen = random2.Next(5, 25);
        listalagoagualluvia2.Add(listalagoagualluvia[i] - margen);
        listabosquenocheini5.Add(listalagoagualluvia[i] + margen);
      }
      for (i = 0; i < listabosquenocheini.Count; i++)
      {
        int margen = random2.Next(5, 25);
        listabosquenocheini2.Add(listabosquenocheini[i] - margen);
        listabosquenocheini6.Add(listabosquenocheini[i] + margen);
      }

      // One water surface per type-8 stretch, centred between the stretch's two recorded ends,
      // lowered 300 and shifted by -15000 on X and Z. listaquitar2 and listaquitar4 must have at
      // least as many entries as listaquitar.
      water = new MTDF2.WaterI[listaquitar.Count];
      for (i = 0; i < water.Length; i++)
      {
        water[i] = new MTDF2.WaterI(this.ScreenManager.Game, "Sunset4");
       water[i].WaterAmount = 0.6f;
       water[i].WaveFrequency = 0;
        water[i].WaveAmplitude = 0f;
        water[i].punto = listaquitar4[i];
          water[i].DeepWaterColor = Color.SkyBlue;
        // Sky type 5 uses one fixed colour for both deep and shallow water in place of the
        // sky-blue deep colour.
        if (ScreenManager.tipocielo == 5)
        {
          Color tmpcolor=new Color(5,85,105);
          water[i].DeepWaterColor = tmpcolor;
          water[i].ShallowWaterColor = tmpcolor;
        }
        
        

        water[i].Position = new Vector3(-15000, -300, -15000) + (listaquitar[i] + listaquitar2[i]) / 2f;
        // The content name is built from the sky type, so each sky needs a matching asset.
        water[i].LoadContent("sunset" + ScreenManager.tipocielo);
      }


      Random random5o;
      int aleator;
      int alea;

      float angulo;
      Vector3 normal;
      Vector3 centrocarretera;
      bool tbueno;
      Vector3 parbol;
      float angulotramo;
      Vector3 desde1;

      Vector3 mirarsitocaposicion;
      Vector3 mirarsitocaposicion2;

      // Stored per-point terrain offsets, when present, are added index by index; the list must
      // hold one offset per point. This runs before any placement reads posicionesterreno.
      if(ScreenManager.posicionesterrenocambio.Count!=0)
      {
      for(i=0;i<posicionesterreno.Count;i++)
      {
       posicionesterreno[i]+=ScreenManager.posicionesterrenocambio[i];
        }
        }

      random = new Random(ScreenManager.nivel);
      // random5o, seeded from the level plus one, drives the tree species drift, the jitter and
      // the skipping; aleator is the starting species value from 0 to 100. random restarts at seed
      // 0 for the tunnel, log and ground-cover draws.
      random5o = new Random(ScreenManager.nivel+1);
      aleator = random5o.Next(0, 101);
      random = new Random(0);
      // Stops one polygon short of the end, because each step reads polygon i+1 for the normal and
      // the segment length.
      for (i = 0; i < colision.containedPolys.Count-1; i++)
      {
        angulo = colision.angulos[i] + (4.712389f);
        if (poneraunarb > 0)
          poneraunarb--;
        // The road quad's normal comes from its along-track and across-track edges, flipped to
        // point up and scaled to unit length.
        normal = Vector3.Cross(colision.containedPolys[i].verts - colision.containedPolys[i + 1].verts, colision.containedPolys[i].verts - colision.containedPolys2[i].verts);
        if (normal.Y < 0)
          normal = normal * -1;
        normal.Normalize();
        centrocarretera = (colision.containedPolys2[i].verts + colision.containedPolys[i].verts)/2;
         angulo = colision.angulos[i];
        tbueno = true;
        // Tunnel ground: models 4 and 6 are placed at the road centre, scaled to 0.75 of the
        // polygon length, facing either way at random.
        if (ScreenManager.tipoterreno[i] == 1)
        {
          int cambiar = random.Next(0, 2);
          if (cambiar == 0)
          {
            instances[4].Add(new Edificios((colision.containedPolys[i].verts + colision.containedPolys2[i].verts) / 2, angulo+ (float)Math.PI , Vector3.Distance(colision.containedPolys[i].verts, colision.containedPolys[i + 1].verts) *0.75f, normal));
           numeroarboles[4]++;
            instances[6].Add(new Edificios((colision.containedPolys[i].verts + colision.containedPolys2[i].verts) / 2, angulo+ (float)Math.PI , Vector3.Distance(colision.containedPolys[i].verts, colision.containedPolys[i + 1].verts) *0.75f, normal));
            numeroarboles[6]++;
          }
          else if (cambiar == 1)
          {
            instances[4].Add(new Edificios((colision.containedPolys[i].verts + colision.containedPolys2[i].verts) / 2, angulo, Vector3.Distance(colision.containedPolys[i].verts, colision.containedPolys[i + 1].verts) *0.75f, normal));
            numeroarboles[4]++;
            instances[6].Add(new Edificios((colision.containedPolys[i].verts + colision.containedPolys2[i].verts) / 2, angulo, Vector3.Distance(colision.containedPolys[i].verts, colision.containedPolys[i + 1].verts) *0.75f, normal));
            numeroarboles[6]++;
          }
          else if (cambiar == 2)
          {
            instances[4].Add(new Edificios((colision.containedPolys[i].verts + colision.containedPolys2[i].verts) / 2, angulo + (float)Math.PI, Vector3.Distance(colision.containedPolys[i].verts, colision.containedPolys[i + 1].verts) *0.75f, normal));
            numeroarboles[4]++;
          }
          // listatunel gets one entry per polygon, true on type 1. tuneles is recomputed here for
          // every polygon and raised again later on types 7 and 8.
          listatunel.Add(true);
          tuneles = true;
          tbueno = false;
        }
        if (tbueno)
        {
          listatunel.Add(false);
          tuneles = false;
        }

        tbueno = true;
        // Side models use the same spacing as the tree rows. ultimoarb only moves later in this
        // iteration, so both checks fire on the same polygon and use the same section, since
        // seccionarboles is bumped afterwards.
        if (Vector3.Distance(ultimoarb, colision.containedPolys2[i].verts) > 1200f)
        {
          if (ScreenManager.tipoterreno[i] == 3)
          {
            // Offsets inside the current section. Count-1-seccionarboles*10 is its last point, -3
            // is the innermost right point and -6 the innermost left point. seccionarboles counts
            // sections used so far, read from the list end.
            instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 6], 101, angulo));
            numeroarboles[3]++;
            tbueno = false;
            poner17 = true;
          }
          if (tbueno)
          {
            poner17 = false;
          }

          tbueno = true;
          // Type 2 puts model 100 on the innermost right point, type 4 puts both models and type 6
          // draws a pair. poner16 and poner17 then hold until the next spaced check.
          if (ScreenManager.tipoterreno[i] == 2)
          {
            instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 3], 100, angulo));
            numeroarboles[3]++;
            tbueno = false;
            poner16 = true;
          }

          if (tbueno)
          {
            poner16 = false;
          }

          if (ScreenManager.tipoterreno[i] == 4)
          {
            instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 3], 100, angulo));
            numeroarboles[3]++;


            instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 6], 101, angulo));
            numeroarboles[3]++;
            tbueno = false;
            poner16 = true;
            poner17 = true;
          }
          if (ScreenManager.tipoterreno[i] == 6)
          {
            // random5 chooses the type-6 pair. A 1 in 30 chance gives models 104 and 105 facing
            // back, another 1 in 30 gives two 103s, and otherwise two 102s are pushed 900 units
            // along X rotated by angulo and by angulo plus pi, in opposite directions.
            int cambiar = random5.Next(0, 30);
            if (cambiar == 0)
            {
              instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 3], 104, angulo + (float)Math.PI));
              instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 6], 105, angulo + (float)Math.PI));
            }
            else if (cambiar == 1)
            {
              instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 3], 103, angulo + (float)Math.PI));
              instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 6], 103, angulo + (float)Math.PI));
            }
            else
            {
              instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 3]+Vector3.Transform(new Vector3(900,0,0),Matrix.CreateRotationY(angulo)), 102, angulo));
              instances[3].Add(new Edificios(posicionesterreno[posicionesterreno.Count - 1 - seccionarboles * 10 - 6]+Vector3.Transform(new Vector3(900,0,0),Matrix.CreateRotationY(angulo + (float)Math.PI)), 102, angulo + (float)Math.PI));
            }
            numeroarboles[3]+=2;
            tbueno = false;
            poner16 = true;
            poner17 = true;
          }
        }

        tbueno = true;
        if (ScreenManager.tipoterreno[i] == 5)
        {
          tbueno = false;
          poner20 = true;
        }

        if (tbueno)
        {
          poner20 = false;
        }

        // Records this polygon's species by comparing aleator with the cumulative thresholds
        // densidadtipo1 to 11; the same ladder picks the tree model below. When aleator is at or
        // above densidadtipo11 nothing is added, so listaarboles then has fewer entries than
        // polygons.
        if (aleator < densidadtipo1)
        {
          listaarboles.Add(0);
        }
        else if (aleator < densidadtipo2)
        {
          listaarboles.Add(1);
        }
        else if (aleator < densidadtipo3)
        {
          listaarboles.Add(2);
        }
        else if (aleator < densidadtipo4)
        {
          listaarboles.Add(3);
        }
        else if (aleator < densidadtipo5)
        {
          listaarboles.Add(4);
        }
        else if (aleator < densidadtipo6)
        {
          listaarboles.Add(5);
        }
        else if (aleator < densidadtipo7)
        {
          listaarboles.Add(6);
        }
        else if (aleator < densidadtipo8)
        {
          listaarboles.Add(7);
        }
        else if (aleator < densidadtipo9)
        {
          listaarboles.Add(8);
        }
        else if (aleator < densidadtipo10)
        {
          listaarboles.Add(9);
        }
        else if (aleator < densidadtipo11)
        {
          listaarboles.Add(10);
        }

        if (Vector3.Distance(ultimoarb, colision.containedPolys2[i].verts) > 1200f)
        {
          // Once per section aleator has a 1 in 10 chance to step up by one, wrapping from 101 to
          // 0, so the species drifts slowly along the track.
          alea = random5o.Next(0, 10);
           if(alea==0)
          {
           aleator++;
            if (aleator > 100)
              aleator = 0;
             }
          ultimoarb = colision.containedPolys2[i].verts;

          // Walks the section's ten points from the end of the list. cuenta3 0 is the outermost
          // right point, 3 the innermost right, 4 and 5 the right and left road edges, 6 the
          // innermost left and 9 the outermost left.
          int cuenta3 = 0;
          bool colocarfuera = false;
          for (int j = posicionesterreno.Count - 1 - seccionarboles * 10; j > posicionesterreno.Count - 1 - seccionarboles * 10 - 10; j--)
          {
            if (j >= 0)
            {
              Vector3 ppos = posicionesterreno[j];
              // Points 1 to 8 slide toward a neighbour by up to half a step. perror from -50 to 49
              // blends with point j+1 when negative and with j-1 when positive. Example: perror
              // -20 gives 0.2 of point j+1 plus 0.8 of point j.
              if (cuenta3 != 0&&cuenta3!=9)
              {
                float perror = random5o.Next(-50, 50);
                if (perror < 0)
                {
                  ppos = (posicionesterreno[j + 1] * -perror + posicionesterreno[j] * (100 + perror)) / 100;
                }
                else
                {
                  ppos = (posicionesterreno[j - 1] * perror + posicionesterreno[j] * (100 - perror)) / 100;
                }
              }

              // Type 7 reserves points 3 and 4, and type 8 reserves points 2 to 7. A reserved
              // point keeps a tree only when it is an outer end, 0 or 9.
              if (ScreenManager.tipoterreno[i] == 7)
              {
                if (cuenta3 == 4 || cuenta3 == 3)
                {
                  colocarfuera = true;
                }

              }
              if (ScreenManager.tipoterreno[i] == 8)
              {
                if (cuenta3 > 1 && cuenta3 < 8)
                {
                  colocarfuera = true;
                }

              }
              // Above species value 5, trees are lowered 200 units.
              if (aleator > 5)
                ppos.Y = ppos.Y - 200;
              // Without side models the two road-edge points are skipped. continue jumps past the
              // reset at the end of the body, so a colocarfuera set by type 7 at point 4 stays set
              // for points 5 and 6.
              if (poner17 || poner16)
              {
                colocarfuera = true;
              }
              else if (cuenta3 == 4 || cuenta3 == 5)
              {
                cuenta3++;
                continue;
              }

              // Three points in ten are dropped at random. Points 0 and 9 survive everything
              // except tunnels, and type 5 ground also keeps points 1 and 8.
              int sorteofuera = random5o.Next(0, 10);
              if (sorteofuera < 3)
                colocarfuera = true;
              if (!tuneles)
              {
                if (!poner20 || cuenta3 == 0 || cuenta3 == 9 || cuenta3 == 1 || cuenta3 == 8)
                {
                  if (!colocarfuera || cuenta3 == 0 || cuenta3 == 9)
                  {
                    if (!poner17 || cuenta3 == 0 || cuenta3 == 9)
                    {
                      if (!poner16 || cuenta3 == 0 || cuenta3 == 9)
                      {
                      // Species 0 to 3 and 6 to 9 also add a copy to instances[5]; species 4, 5
                      // and 10 go only into their own arboles list.
                      if (aleator < densidadtipo1)
                      {
                        arboles[0].Add(new Edificios(ppos, 5));
                        numeroarboles2[0]++;
                        instances[5].Add(new Edificios(ppos, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo2)
                      {
                        arboles[1].Add(new Edificios(ppos, 5));
                        numeroarboles2[1]++;

                        instances[5].Add(new Edificios(ppos, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo3)
                      {
                        arboles[2].Add(new Edificios(ppos, 6));
                        numeroarboles2[2]++;

                        instances[5].Add(new Edificios(ppos, 6));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo4)
                      {
                        arboles[3].Add(new Edificios(ppos, 7));
                        numeroarboles2[3]++;
                        instances[5].Add(new Edificios(ppos, 7));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo5)
                      {
                        arboles[4].Add(new Edificios(ppos, 4));
                        numeroarboles2[4]++;

                      }
                      else if (aleator < densidadtipo6)
                      {
                        arboles[5].Add(new Edificios(ppos, 3));
                        numeroarboles2[5]++;

                      }
                      else if (aleator < densidadtipo7)
                      {
                        arboles[6].Add(new Edificios(ppos, 5));
                        numeroarboles2[6]++;
                        instances[5].Add(new Edificios(ppos, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo8)
                      {
                        arboles[7].Add(new Edificios(ppos, 5));
                        numeroarboles2[7]++;
                        instances[5].Add(new Edificios(ppos, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo9)
                      {
                        arboles[8].Add(new Edificios(ppos, 5));
                        numeroarboles2[8]++;
                        instances[5].Add(new Edificios(ppos, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo10)
                      {
                        arboles[9].Add(new Edificios(ppos, 5));
                        numeroarboles2[9]++;
                        instances[5].Add(new Edificios(ppos, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo11)
                      {
                        arboles[10].Add(new Edificios(ppos, 5));
                        numeroarboles2[10]++;

                      }
                      }
                    }
                  }
                }
              }
            }
            colocarfuera = false;
            cuenta3++;
          }
          // This section is used up; the next spaced check reads the ten points before it in the
          // list.
          seccionarboles++;
        }
        // The per-polygon obstacle tables are read only when non-empty, and then need an entry for
        // every polygon index; -10 means no obstacle at that polygon.
        if(obs)
        {
          if(ScreenManager.prampa.Count!=0)
          {
            if(ScreenManager.prampa[i]!=-10)
            {
              // Ramp: model 0 is raised 20 units and faces backward, with a 120 by 20 by 120 box
              // collider around the road centre.
              instances[0].Add(new Edificios(centrocarretera+new Vector3(0,20,0), angulo + (float)Math.PI, normal));
            numeroarboles[0]++;

            Colisionobjetos.anadir(new BoundingBox(centrocarretera - new Vector3(60, 10, 60), centrocarretera + new Vector3(60, 10, 60)), i);
            poneraunarb = 10;
            }
          }
          if(ScreenManager.psalto.Count!=0)
          {
            if(ScreenManager.psalto[i]!=-10)
            {
            arboles[19].Add(new Edificios(centrocarretera+ new Vector3(0,20,0), angulo, normal));
            numeroarboles2[19]++;

            Colisionobjetos.anadir(i);
            }
          }
          if(ScreenManager.ptronco.Count!=0)
          {
            // The log is placed across the road in either direction and skipped in tunnels; its
            // collider is built from this polygon's two edge vertices.
            if(ScreenManager.ptronco[i]!=-10)
            {
             int cambiar2 = random.Next(0, 2);
            if (!tuneles)
            {
              if (cambiar2 == 0)
              {
                instances[2].Add(new Edificios(centrocarretera + new Vector3(0, 0, 0), angulo + (float)Math.PI, normal));
                poneraunarb = 10;
              }
              else
              {
                instances[2].Add(new Edificios(centrocarretera + new Vector3(0, 0, 0), angulo, normal));
                poneraunarb = 10;
              }
              numeroarboles[2]++;
              Colisionobjetos.anadir(colision.containedPolys[i].verts, colision.containedPolys2[i].verts, i);
            }
            }
          }
          if(!tuneles)
          {
            if(ScreenManager.parbol.Count!=0)
            {
              if(ScreenManager.parbol[i]!=-10)
              {
                // farbol from -1 to 1 maps to 0 to 1 across the road, from the containedPolys edge
                // to the containedPolys2 edge. Example: farbol 0 gives 0.5, the road centre, and
                // -1 puts the tree on the first edge.
                float porcent=((float)ScreenManager.farbol[i]+1)/2;
                
                parbol = colision.containedPolys[i].verts + (colision.containedPolys2[i].verts - colision.containedPolys[i].verts) * porcent;
                      // Same species ladder as the section trees, so a tree on the road matches
                      // the current species.
                      if (aleator < densidadtipo1)
                      {
                        arboles[0].Add(new Edificios(parbol, 5));
                        numeroarboles2[0]++;
                        instances[5].Add(new Edificios(parbol, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo2)
                      {
                        arboles[1].Add(new Edificios(parbol, 5));
                        numeroarboles2[1]++;

                        instances[5].Add(new Edificios(parbol, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo3)
                      {
                        arboles[2].Add(new Edificios(parbol, 6));
                        numeroarboles2[2]++;

                        instances[5].Add(new Edificios(parbol, 6));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo4)
                      {
                        arboles[3].Add(new Edificios(parbol, 7));
                        numeroarboles2[3]++;
                        instances[5].Add(new Edificios(parbol, 7));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo5)
                      {
                        arboles[4].Add(new Edificios(parbol, 4));
                        numeroarboles2[4]++;

                      }
                      else if (aleator < densidadtipo6)
                      {
                        arboles[5].Add(new Edificios(parbol, 3));
                        numeroarboles2[5]++;

                      }
                      else if (aleator < densidadtipo7)
                      {
                        arboles[6].Add(new Edificios(parbol, 5));
                        numeroarboles2[6]++;
                        instances[5].Add(new Edificios(parbol, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo8)
                      {
                        arboles[7].Add(new Edificios(parbol, 5));
                        numeroarboles2[7]++;
                        instances[5].Add(new Edificios(parbol, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo9)
                      {
                        arboles[8].Add(new Edificios(parbol, 5));
                        numeroarboles2[8]++;
                        instances[5].Add(new Edificios(parbol, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo10)
                      {
                        arboles[9].Add(new Edificios(parbol, 5));
                        numeroarboles2[9]++;
                        instances[5].Add(new Edificios(parbol, 5));
                        numeroarboles[5]++;
                      }
                      else if (aleator < densidadtipo11)
                      {
                        arboles[10].Add(new Edificios(parbol, 5));
                        numeroarboles2[10]++;
                 }
                    // The collider is registered from the ground-plane position (X, Z) plus the
                    // across-road fraction.
                    Colisionobjetos.anadir(new Vector2(parbol.X,parbol.Z),i,porcent);
              }
            }
          }
          }
        // Every 10000 units along the containedPolys2 edge, a model-1 item is placed. Without side
        // models it alternates between 20% and 80% of the way from the containedPolys edge,
        // starting at 20%. With side models it goes to the middle.
        if (Vector3.Distance(ultimabandera, colision.containedPolys2[i].verts) > 10000f)
        {
          if (!poner17 && !poner16)
          {
            if (poner3)
            {
              parbol = (colision.containedPolys[i].verts * 20 + colision.containedPolys2[i].verts * 80) / 100;
              Colisionobjetos.anadirbandera((colision.containedPolys[i].verts * 20 + colision.containedPolys2[i].verts * 80) / 100, i);
              poner3 = false;
            }
            else
            {
              parbol = (colision.containedPolys[i].verts * 80 + colision.containedPolys2[i].verts * 20) / 100;
              Colisionobjetos.anadirbandera((colision.containedPolys[i].verts * 80 + colision.containedPolys2[i].verts * 20) / 100, i);
              poner3 = true;
            }
          }
          else
          {
            parbol = (colision.containedPolys[i].verts * 50 + colision.containedPolys2[i].verts * 50) / 100;
            Colisionobjetos.anadirbandera((colision.containedPolys[i].verts * 50 + colision.containedPolys2[i].verts * 50) / 100, i);
          }
          instances[1].Add(new Edificios(parbol, angulo + (float)Math.PI, normal, 2000));

          numeroarboles[1]++;
          ultimabandera = colision.containedPolys2[i].verts;
        }

        // Barrier pieces are placed every 600 units along each edge and span back to the previous
        // piece. The yaw is atan2 of the gap plus a quarter turn, and the length is 1.67 times the
        // gap; example: a gap of 700 gives 1169. The position still advances on types 7 and 8,
        // where no piece is drawn.
        if (Vector3.Distance(ultimabarrera2, colision.containedPolys2[i].verts) > 600f)
        {
          angulotramo = 0;
          desde1 = ultimabarrera2 - colision.containedPolys2[i].verts;
          angulotramo = (float)Math.Atan2(desde1.X, desde1.Z) + 1.570796f;
          if (ScreenManager.tipoterreno[i] != 7 && ScreenManager.tipoterreno[i] != 8)
          {
            arboles[18].Add(new Edificios(colision.containedPolys2[i].verts, angulotramo, normal, Vector3.Distance(ultimabarrera2, colision.containedPolys2[i].verts) * 1.67f));
            numeroarboles2[18]++;
          }
          ultimabarrera2 = colision.containedPolys2[i].verts;
        }
        if (Vector3.Distance(ultimabarrera, colision.containedPolys[i].verts) > 600f)
        {
          angulotramo = 0;
          desde1 = ultimabarrera - colision.containedPolys[i].verts;
          angulotramo = (float)Math.Atan2(desde1.X, desde1.Z) + 1.570796f;
          if (ScreenManager.tipoterreno[i] != 7 && ScreenManager.tipoterreno[i] != 8)
          {
            arboles[18].Add(new Edificios(colision.containedPolys[i].verts, angulotramo, normal, Vector3.Distance(ultimabarrera, colision.containedPolys[i].verts) * 1.67f));
            numeroarboles2[18]++;
          }
          ultimabarrera = colision.containedPolys[i].verts;
        }
        // Every 500 units along the centre line, type 7 adds a model-20 piece whose facing flips
        // each time through girar20. Off the stretch, one piece is added only while girar20 is
        // false, which leaves it true. Model 17 on type 8 works the same with girar17 and the
        // opposite flip phase. Both flags start false, so the first centre check adds one piece of
        // each.
        if (Vector3.Distance(ultimocentro, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f) > 500f)
        {
          if (ScreenManager.tipoterreno[i] == 7)
          {

            angulotramo = 0;
            desde1 = ultimocentro - (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f;
            angulotramo = (float)Math.Atan2(desde1.X, desde1.Z) + 1.570796f;
            if (girar20)
            {

              arboles[20].Add(new Edificios((colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f, angulotramo, normal, Vector3.Distance(ultimocentro, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f) * 1.67f));
              girar20 = false;
            }
            else
            {
              arboles[20].Add(new Edificios((colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f, angulotramo + (float)Math.PI, normal, Vector3.Distance(ultimocentro, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f) * 1.67f));
              girar20 = true;
            }
            numeroarboles2[20]++;
            offset = 600;
          }
          else
          {
            if (!girar20)
            {
              angulotramo = 0;
              desde1 = ultimocentro - (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f;
              angulotramo = (float)Math.Atan2(desde1.X, desde1.Z) + 1.570796f;
              arboles[20].Add(new Edificios((colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f, angulotramo+ (float)Math.PI, normal, Vector3.Distance(ultimocentro, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f) * 1.67f));
              girar20 = true;
              numeroarboles2[20]++;
            }
          }

          if (ScreenManager.tipoterreno[i] == 8)
          {
            angulotramo = 0;
            desde1 = ultimocentro - (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f;
            angulotramo = (float)Math.Atan2(desde1.X, desde1.Z) + 1.570796f;
            if (girar17)
            {
              arboles[17].Add(new Edificios((colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f, angulotramo+ (float)Math.PI, normal, Vector3.Distance(ultimocentro, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f) * 1.67f));
              girar17 = false;
            }
            else
            {
              arboles[17].Add(new Edificios((colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f, angulotramo, normal, Vector3.Distance(ultimocentro, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f) * 1.67f));
              girar17 = true;
            }
            offset = 1000;
            numeroarboles2[17]++;
          }
          else
          {
            if (!girar17)
            {
              angulotramo = 0;
              desde1 = ultimocentro - (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f;
              angulotramo = (float)Math.Atan2(desde1.X, desde1.Z) + 1.570796f;
              arboles[17].Add(new Edificios((colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f, angulotramo, normal, Vector3.Distance(ultimocentro, (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f) * 1.67f));
              girar17 = true;
              numeroarboles2[17]++;
            }
          }
          ultimocentro = (colision.containedPolys2[i].verts + colision.containedPolys[i].verts) / 2f;
        }

        // tuneles is raised for types 7 and 8 only for the rest of this polygon; the type-1 check
        // at the top of the next polygon sets it afresh.
        if ((ScreenManager.tipoterreno[i] == 7 || ScreenManager.tipoterreno[i] == 8))
        {
          tuneles = true;
        }
        else
          offset = 600;
        // Ground cover is placed once per 1200-unit section, with its own section counter seccionsuelo.
        if (Vector3.Distance(ultimoarb2, colision.containedPolys2[i].verts) > 1200f)
        {
          puntoseccion = 0;
          int cambiar2 = random.Next(0, 11);


          // Walks the same kind of ten-point section as the tree pass but counts sections with
          // seccionsuelo. puntoseccion 0 is the outermost right point and 9 the outermost left.
          for (int j = posicionesterreno.Count - 1 - seccionsuelo * 10; j > posicionesterreno.Count - 1 - seccionsuelo * 10 - 10; j--)
          {
            // Under sky type 5, one model-16 item goes on point 4 or 5, alternating per section
            // through cambiarsig. break ends the walk there, so the section's later points get no
            // cover.
            if (ScreenManager.tipocielo == 5)
            {
              if (cambiarsig)
              {
                if (puntoseccion == 4)
                {
                  
                    arboles[16].Add(new Edificios(posicionesterreno[j], angulo + (float)Math.PI/2, normal, 400));
                  numeroarboles2[16]++;
                  cambiarsig = false;
                  break;
                }
              }
              else
              {
                if (puntoseccion == 5)
                {
                 
                    arboles[16].Add(new Edificios(posicionesterreno[j], angulo + (float)Math.PI/2, normal, 400));
                  numeroarboles2[16]++;
                  cambiarsig = true;
                  break;
                }
              }
            }
            // Stops before j-11 would fall below zero.
            if (j < 10)
            {
              break;
            }
            if (!tuneles && !poner17 && !poner16)
            {

              // mirarsitocaposicion runs to the same point one section along (ten entries back),
              // and mirarsitocaposicion2 runs to the neighbour point. Dividing by 40 and 10 makes
              // a 40 by 10 grid over that strip. Points 0 to 3 take the along-track direction from
              // neighbour j-1 instead.
              mirarsitocaposicion = posicionesterreno[j - 10] - posicionesterreno[j];
              mirarsitocaposicion2 = posicionesterreno[j - 1] - posicionesterreno[j];
              if (puntoseccion < 4)
              {
                 mirarsitocaposicion = posicionesterreno[j - 11] - posicionesterreno[j - 1];
                mirarsitocaposicion2 = posicionesterreno[j - 1] - posicionesterreno[j];
              }
             
                mirarsitocaposicion /= 40f;
              mirarsitocaposicion2 /= 10f;

            if (j >= 0)
            {
              Vector3 ppos = posicionesterreno[j];
              if (puntoseccion != 0 && puntoseccion != 9)
              {
                float perror = random.Next(-50, 50);
                if (perror < 0)
                {
                  ppos = (posicionesterreno[j + 1] * -perror + posicionesterreno[j] * (100 + perror)) / 100;
                }
                else
                {
                  ppos = (posicionesterreno[j - 1] * perror + posicionesterreno[j] * (100 - perror)) / 100;
                }
              }

              if (!tuneles)
              {
                // No cover on points 0 and 9, or on point 4, whose strip is the road itself. Point
                // 3 drops its last column and point 5 its first, the columns next to the road
                // edges.
                if (puntoseccion == 0||puntoseccion==4||puntoseccion>=9)
                {
                }
                else
                {
                  int w2fin = 10;
                  int w2inicio = 1;
                  if(puntoseccion==3)
                  {
                    w2fin=9;
                  }
                  if(puntoseccion==5)
                  {
                    w2inicio=2;
                  }
                  // distanciamarca becomes the sample distance to the nearest lake or forest marker,
                  // and tipomarca records which kind it was. The draw range grows by 500 per sample
                  // of distance, so cover thins away from markers. Example: distanciamarca 4 gives a
                  // range of 5000.
                  int distanciamarca = 1000000;
                  int tipomarca = 0;
                  for (int w = 0; w < listalagoacerolluvia.Count; w++)
                  {
                    int distancia = listalagoacerolluvia[w]-i;
                    if (distancia < 0)
                      distancia *= -1;
                    if (distancia < distanciamarca)
                    {
                      distanciamarca = distancia;
                      
                    }
                  }
                  for (int w = 0; w < listalagoagualluvia.Count; w++)
                  {
                    int distancia = listalagoagualluvia[w] - i;
                    if (distancia < 0)
                      distancia *= -1;
                    if (distancia < distanciamarca)
                    {
                      distanciamarca = distancia;
                      tipomarca = 1;
                    }
                  }
                  for (int w = 0; w < listabosquenocheini.Count; w++)
                  {
                    int distancia = listabosquenocheini[w] - i;
                    if (distancia < 0)
                      distancia *= -1;
                    if (distancia < distanciamarca)
                    {
                      distanciamarca = distancia;
                      tipomarca = 2;
                    }
                  }
                  // Up to 40 by 9 cells per point; areasflores is called for every cell before the
                  // draw, with both random sources and every marker list.
                  for (int w = 0; w < 40; w++)
                  {
                    for (int w2 = w2inicio; w2 < w2fin; w2++)
                    {
                      int rango = 3000+distanciamarca*500;
                      areasflores(random2, numeroarboles2, listalagoacerolluvia, listalagoagualluvia, listabosquenocheini, listalagoacerolluvia2, listalagoagualluvia2, listabosquenocheini2, listabosquenocheini4, listabosquenocheini5, listabosquenocheini6, i, j, ref mirarsitocaposicion, ref mirarsitocaposicion2, w, w2);
                     
                      // sorteo falls below plantas1 with a chance of plantas1 over rango, so cover
                      // is densest near a marker. Example: with plantas1 at 1000, a cell at a
                      // marker (range 3000) hits 1 in 3, and one four samples away (range 5000)
                      // hits 1 in 5.
                      int sorteo = random2.Next(0, rango);
                      // Type 9 ground, outside two-player games, takes model 16 in 1 of 10 cells,
                      // with scale 0.5 to 1.99 and any yaw, and none at all under sky type 5.
                      if (ScreenManager.tipoterreno[i] == 9 && ScreenManager.numerojugadores != 2)
                      {
                        int cambiar = random2.Next(0, 10);
                         if( cambiar==0)
                          {
                        float tamaño = random.Next(50, 200);
                         Vector3 perpendicular = Vector3.Cross(mirarsitocaposicion, mirarsitocaposicion2);
                        perpendicular.Normalize();
                        tamaño /= 100;
                        float giro = MathHelper.ToRadians(random.Next(0,360));
                        if(ScreenManager.tipocielo!=5)
                        {
                        arboles[16].Add(new Edificios(new Vector3(tamaño, 1, tamaño), posicionesterreno[j] + mirarsitocaposicion * w + mirarsitocaposicion2 * w2, giro, perpendicular));
                        numeroarboles2[16]++;
                        }
                         }
                      }
                      else if (sorteo < plantas1)
                      {
                        // Grass and rocks here are skipped when tipohierba is 1 or two players are
                        // in the game. Grass yaw stays within 20 degrees of the road angle.
                        if (ScreenManager.tipohierba != 1)
                        {
                          if (ScreenManager.numerojugadores != 2)
                          {
                            int tipo = random.Next(0, 2);
                            float tamaño = random.Next(30, 170);
                            // movimiento is the cell diagonal divided by a random sign and a
                            // factor of 1 to 10, so rocks land between a tenth of a cell and a
                            // whole cell away, in either direction.
                            Vector3 movimiento = mirarsitocaposicion + mirarsitocaposicion2;
                            movimiento /= (float)(random2.Next(2) * 2 - 1) * random2.Next(1, 11);
                            Vector3 perpendicular = Vector3.Cross(mirarsitocaposicion, mirarsitocaposicion2);
                            perpendicular.Normalize();
                            tamaño /= 100;
                            float giro = MathHelper.ToRadians(random.Next(-20, 20));
                            // Near a forest marker (tipomarca 2) rocks replace grass. Model 11 and model
                            // 12 each come up with a chance of 1 in 10.
                            if (tipomarca<2)
                            {
                              if (ScreenManager.tipocielo != 5)
                              {
                                arboles[16].Add(new Edificios(new Vector3(tamaño, 1, tamaño), posicionesterreno[j] + mirarsitocaposicion * w + mirarsitocaposicion2 * w2, angulo + giro, perpendicular));
                                numeroarboles2[16]++;
                              }
                            }
                            else if (tipomarca == 2)
                            {

                              tipo = random.Next(0, 10);
                              if (tipo == 0)
                              {
                                // Rock scale is 1 to 89 over 150, roughly 0.007 to 0.59.
                                tamaño = random.Next(1, 90);
                                tamaño = tamaño / 150;

                                arboles[11].Add(new Edificios(tamaño, posicionesterreno[j] + mirarsitocaposicion * w + mirarsitocaposicion2 * w2 + movimiento, giro, perpendicular));
                                numeroarboles2[11]++;
                              }
                              else if (tipo == 1)
                              {
                                tamaño = random.Next(1, 90);
                                tamaño = tamaño / 150;
                                arboles[12].Add(new Edificios(tamaño, posicionesterreno[j] + mirarsitocaposicion * w + mirarsitocaposicion2 * w2 + movimiento, giro, perpendicular));
                                numeroarboles2[12]++;
                              }
                            }
                          }
                        }
                      }


                    }
                  }
                }
              }
            }
            }
            puntoseccion++;
          }
          seccionsuelo++;
          // After the side strips, the road surface from the last grid start (iniciorejilla) to
          // this polygon gets its own 40 by 9 grid, running from the containedPolys edge toward
          // containedPolys2.
          if (!tuneles)
          {
            mirarsitocaposicion = colision.containedPolys[iniciorejilla].verts - colision.containedPolys[i].verts;
            mirarsitocaposicion2 = colision.containedPolys2[i].verts - colision.containedPolys[i].verts;
            
              mirarsitocaposicion /= 40f;
            mirarsitocaposicion2 /= 10f;
            for (int w = 0; w < 40; w++)
            {
              for (int w2 = 1; w2 < 10; w2++)
              {
                // One draw from 0 to 59999 per cell against cumulative thresholds: below plantas1
                // or helechos1 gives model 15, and below rocas1 or rocas2 gives rock 11 or 12.
                // Type 9 ground instead has a 1 in 300 chance of model 15.
                int sorteo = random2.Next(0, 60000);
                if (ScreenManager.tipoterreno[i] == 9)
                {
                  int cambiar = random2.Next(0, 300);
                  if (cambiar == 0)
                  {
                    if (ScreenManager.tipohierba != 1)
                    {
                      if (ScreenManager.numerojugadores != 2)
                      {
                        float tamaño = random.Next(80, 200);
                        Vector3 movimiento = mirarsitocaposicion + mirarsitocaposicion2;
                        movimiento /= random2.Next(1, 50);
                        tamaño /= 100;
                        float giro = MathHelper.ToRadians(random.Next(0, 360));
                        arboles[15].Add(new Edificios(tamaño, colision.containedPolys[i].verts + mirarsitocaposicion * w + mirarsitocaposicion2 * w2 + movimiento, giro, normal));
                        numeroarboles2[15]++;
                      }
                    }
                  }
                }
                else if (sorteo < plantas1)
                {
                  if (ScreenManager.tipohierba != 1)
                  {
                    if (ScreenManager.numerojugadores != 2)
                    {
                      int tipo = random.Next(0, 2);
                      float tamaño = random.Next(60, 140);
                      Vector3 movimiento = mirarsitocaposicion + mirarsitocaposicion2;
                      movimiento /= random2.Next(1, 50);
                      tamaño /= 100;
                      float giro = MathHelper.ToRadians(random.Next(0, 360));

                      arboles[15].Add(new Edificios(tamaño, colision.containedPolys[i].verts + mirarsitocaposicion * w + mirarsitocaposicion2 * w2 + movimiento, giro, normal));
                      numeroarboles2[15]++;
                    }
                  }
                }
                else if (sorteo < helechos1)
                {
                  if (ScreenManager.tipohierba != 1)
                  {
                    if (ScreenManager.numerojugadores != 2)
                    {
                      float tamaño = random.Next(80, 120);
                      Vector3 movimiento = mirarsitocaposicion + mirarsitocaposicion2;
                      movimiento /= random2.Next(1, 50);

                      tamaño /= 100;
                      float giro = MathHelper.ToRadians(random.Next(0, 360));
                      arboles[15].Add(new Edificios(tamaño, colision.containedPolys[i].verts + mirarsitocaposicion * w + mirarsitocaposicion2 * w2 + movimiento, giro, normal));
                      numeroarboles2[15]++;
                    }
                  }
                }
                else if (sorteo < rocas1)
                {
                  // Rocks need obstacles on and a side model in this section, and stay out of
                  // columns 4 to 7, leaving the middle of the road open.
                  if (obs)
                  {
                    if (poner17 || poner16)
                    {
                      if (w2 < 4 || w2 > 7)
                      {
                        float giro = MathHelper.ToRadians(random.Next(0, 360));
                        float tamaño = random.Next(80, 240);
                        Vector3 movimiento = mirarsitocaposicion + mirarsitocaposicion2;
                        movimiento /= random2.Next(1, 50);

                        // Scale 80 to 240 over 1200 gives 0.067 to 0.2. escalaroca is that times 15,
                        // and the collision radius is 22*escalaroca. Example: 120 gives scale 0.1,
                        // escalaroca 1.5 and radius 33.
                        tamaño = tamaño / 1200;
                        float escalaroca = tamaño * 1200 / 80;
                        arboles[11].Add(new Edificios(tamaño, colision.containedPolys[i].verts + mirarsitocaposicion * w + mirarsitocaposicion2 * w2 + movimiento, giro, normal));
                        numeroarboles2[11]++;
                        // The rock collider is a sphere 20 units below the rock with radius 22
                        // times escalaroca.
                        Colisionobjetos.anadirrocas(new BoundingSphere(colision.containedPolys[i].verts + mirarsitocaposicion * w + mirarsitocaposicion2 * w2 + movimiento - new Vector3(0, 20, 0), 22 * escalaroca), i);
                      }
                    }
                  }
                }
                else if (sorteo < rocas2)
                {
                  if (obs)
                  {
                    if (poner17 || poner16)
                    {
                      if (w2 < 4 || w2 > 7)
                      {
                        float giro = MathHelper.ToRadians(random.Next(0, 360));
                        float tamaño = random.Next(80, 240);
                        Vector3 movimiento = mirarsitocaposicion + mirarsitocaposicion2;
                        movimiento /= random2.Next(1, 50);
                        tamaño = tamaño / 1200;
                        float escalaroca = tamaño * 1200 / 80;
                        arboles[12].Add(new Edificios(tamaño, colision.containedPolys[i].verts + mirarsitocaposicion * w + mirarsitocaposicion2 * w2 + movimiento, giro, normal));
                        numeroarboles2[12]++;
                        Colisionobjetos.anadirrocas(new BoundingSphere(colision.containedPolys[i].verts + mirarsitocaposicion * w + mirarsitocaposicion2 * w2 + movimiento - new Vector3(0, 20, 0), 22 * escalaroca), i);
                      }
                    }
                  }
                }
              }
            }
          }
          // The next road grid starts at this polygon, and the next ground-cover check measures
          // from here.
          ultimoarb2 = colision.containedPolys2[i].verts;
          iniciorejilla = i;
        }
        // Each model's running count after this polygon is appended, so entry i tells how many
        // items of that model were placed up to polygon i.
        for (int j = 0; j < objetos.Length; j++)
          objetos[j].Add(numeroarboles[j]);
        for (int j = 0; j < objetosarbol.Length; j++)
          objetosarbol[j].Add(numeroarboles2[j]);
      }
      
      // Night mode must be set before LoadContent builds the terrain from posicionesterreno.
      if (ScreenManager.tipocielo == 5)
      {
        terrenohierba.noche = true;
      }
      terrenohierba.LoadContent(content, ScreenManager.GraphicsDevice, posicionesterreno, ScreenManager.tipohierba, null);
		}
  }
}
