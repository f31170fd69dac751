/*
 * Finds page sequences that repeat across scenario flows and turns them into numbered action
 * blocks. FindBlocks joins every flow's pages into one list, ending each flow with its own
 * separator. It then repeatedly builds a SuffixTree over the list and takes the top-ranked
 * candidate from the statistics filtered by GetValidBlocks. Every occurrence of that candidate,
 * located by StartingIndex, is blanked with the placeholder before the next search. When no
 * candidate is left, the blocks are numbered by length and each flow is matched against them to
 * fill its RunLogicBlocks and each block's ContainingFlows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.PC.PAL.Model.Data
{
   public class BlockFinder
   {
      /// <summary>
      /// Marks pages already taken by a found block; being negative, Edge treats it as an ordinary
      /// symbol, not a separator.
      /// </summary>
      const int placeHolder = -1;

      public List<ActionBlock> FindBlocks(Dictionary<int, ScenarioFlow> flows)
      {
         var blocks = new List<int[]>();
         var allPages = new List<int>(1000);
         // Each flow gets its own separator (Edge.stringEnd, then stringEnd+1 and so on), so a
         // repeated pattern cannot run from one flow into the next; the counter keeps rising later
         // for merged placeholders.
         var startValue = Edge.stringEnd;
         foreach (var flow in flows)
         {
            allPages.AddRange(flow.Value.Pages);
            allPages.Add(startValue);
            startValue++;
         }
         int index, count;
         for (; ; )
         {
            var suffTree = new SuffixTree(allPages);

            var validBlocks = suffTree.SufixStatistics();
            // Ranks by the tree's count, highest first, and breaks ties by preferring the longer
            // sequence.
            var sortedBlocks = GetValidBlocks(validBlocks).OrderByDescending(a => a.Value).ThenByDescending(a => a.Key.Length)
               .ToArray();
            var block = sortedBlocks.FirstOrDefault().Key;
            // With no multi-page candidate left, single pages are allowed too; with none of those
            // either, the search ends.
            if (block == null)
            {
               block = GetValidBlocks(validBlocks, true)
                  .OrderByDescending(a => a.Value)
                  .FirstOrDefault().Key;
               if (block == null)
                  break;
            }
            // Every occurrence, overlapping ones included, is overwritten with placeholders, so
            // the next tree no longer sees those pages.
            var startIndices = StartingIndex(allPages.ToArray(), block);
            foreach (var startIndex in startIndices)
               for (index = startIndex; index < startIndex + block.Length; index++)
               {
                  allPages[index] = placeHolder;
               }

            // cleanup for subsequent searches
            for (count = allPages.Count, index = 1; index < count; index++)
            {
               // Two adjacent placeholders merge into one fresh separator: the first is removed
               // and the second becomes startValue. Example: [4,-1,-1,7] becomes [4,S,7], with S
               // the next separator.
               if (allPages[index] == placeHolder && allPages[index - 1] == placeHolder)
               {
                  allPages.RemoveAt(index - 1);
                  index--;
                  count--;
                  allPages[index] = startValue;
                  startValue++;
               }
            }

            // The stored block keeps only real pages, dropping placeholders and separators carried
            // in the tree label.
            block = block.Where(a => a != placeHolder && a < Edge.stringEnd).ToArray();
            blocks.Add(block);
         }

         blocks = blocks.OrderByDescending(a => a.Length).ToList();

         // Ids are assigned after sorting, so id 1 is the longest block.
         var actions = blocks.Select((block, i) => new ActionBlock {Id = i + 1, Pages = block, ContainingFlows = new Dictionary<int, int[]>(), IsCollapsed = true})
            .ToDictionary(a => a.Id, actionToAdd => actionToAdd);

         foreach (var flow in flows)
         {
            var runLines = new List<RunLogicBlock>();
            var actionsPairs = new List<Tuple<int, int>>();
            var possibleBlocks = new List<ActionBlock>(actions.Values);
            var blockIndex = 0;
            // Matching is greedy per flow: runLines counts back-to-back repeats of the same block,
            // and actionsPairs records each block's id with the offset where it began in this
            // flow.
            for (var i = 0; i < flow.Value.Pages.Length; )
            {
               // Keeps blocks whose page at blockIndex matches the current page. A block is chosen
               // as soon as it is the only candidate left; when none goes on, the block that ended
               // on the previous page is chosen, and the current page starts the next one.
               var candidates = possibleBlocks;
               possibleBlocks = possibleBlocks.Where(a => a.Pages.Length > 0
                                                      && a.Pages.Length > blockIndex
                                                      && a.Pages[blockIndex] == flow.Value.Pages[i]).ToList();
               if (possibleBlocks.Count == 0 && blockIndex > 0)
                  possibleBlocks = candidates.Where(a => a.Pages.Length == blockIndex).ToList();

               if (possibleBlocks.Count == 1)
               {
                  if (runLines.Count == 0 || runLines.Last().ActionId != possibleBlocks[0].Id)
                  {
                     runLines.Add(new RunLogicBlock {ActionId = possibleBlocks[0].Id, Count = 1});
                  }
                  else
                  {
                     runLines.Last().Count++;
                  }
                  // The block's first blockIndex pages are already passed, so i moves by the rest
                  // and the stored start is i minus the full length.
                  i += possibleBlocks[0].Pages.Length - blockIndex;
                  blockIndex = 0;
                  // Example: a length-4 block chosen at blockIndex 1 with i=5 moves i to 8 and
                  // records start 4.
                  actionsPairs.Add(new Tuple<int, int>(possibleBlocks[0].Id, i - possibleBlocks[0].Pages.Length));
                  // The candidate set resets to every block for the next match.
                  possibleBlocks = new List<ActionBlock>(actions.Values);
               }
               else
               {
                  blockIndex++;
                  i++;
               }
            }
            flow.Value.RunLogicBlocks = runLines;

            // Offsets are grouped per block, giving each block the places it starts in this flow,
            // stored under the flow's key.
            var actionsDic = actionsPairs.GroupBy(a => a.Item1).ToDictionary(a => a.Key, a => a.Select(b => b.Item2).ToArray());
            foreach (var item in actionsDic)
            {
               actions[item.Key].ContainingFlows[flow.Key] = item.Value;
            }
         }

         return actions.Values.ToList();
      }

      /// <summary>
      /// Multi-page labels qualify when free of placeholders, or with placeholders when
      /// getSingleLetter is set. Labels longer than two also qualify when they begin or end with a
      /// placeholder, and with getSingleLetter a single real page qualifies too. Separators are not
      /// excluded here; FindBlocks strips them afterwards.
      /// </summary>
      static IEnumerable<KeyValuePair<int[], int>> GetValidBlocks(Dictionary<int[], int> stats, bool getSingleLetter = false)
      {
         foreach (var block in stats)
         {
            if (block.Key.Length > 2 && (block.Key[0] == placeHolder || block.Key.Last() == placeHolder))
            {
               yield return block;
            }
            if (block.Key.Length > 1 && (!block.Key.Contains(placeHolder) || getSingleLetter))
            {
               yield return block;
            }
            if (getSingleLetter && block.Key.Length == 1 && block.Key[0] < Edge.stringEnd && block.Key[0] != placeHolder)
            {
               yield return block;
            }
         }
      }
       /// <summary>
       /// Returns every offset of pattern in sequence, overlapping ones included. For example,
       /// sequence=[1,2,1,2,1] and pattern=[1,2,1] give 0 and 2.
       /// </summary>
       public static IEnumerable<int> StartingIndex(int[] sequence, int[] pattern)
       {
           // A pattern longer than the sequence has no offsets.
           if (sequence.Length < pattern.Length)
           {
               return Enumerable.Empty<int>();
           }
           // Starts from every possible offset and keeps, one pattern position at a time, those
           // whose symbol matches; ToArray runs each filter at once, so the lambda sees the
           // current i rather than its final value.
           var startingIndices = Enumerable.Range(0, sequence.Length - pattern.Length + 1);
           for (int i = 0; i < pattern.Length; i++)
           {
               startingIndices = startingIndices.Where(n => sequence[n + i] == pattern[i])
                                                .ToArray();
           }
           return startingIndices;
       }
   }
}
