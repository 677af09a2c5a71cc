/*
 * Estimates one device performance score as the sum of capped storage and graphics-memory figures,
 * a CPU term and a GPU term. For the GPU term, the renderer name is lowercased and matched to a
 * vendor table of {version, fill rate, triangle rate}. transferString2IntFrom then pulls out the
 * version, and for some vendors a core count after "mp". An exact or nearest-lower table row is
 * turned into a number by rankWith. GetScore caches the total, and estimateRankWithFpsInTestScence
 * can overwrite that cache.
 */
using System;
using System.Text;
using UnityEngine;

public class DeviceScore
{
    /// <summary>
    /// Shared instance. The cached score lives on it, so every caller using Instance sees the same
    /// cached value.
    /// </summary>
    public static DeviceScore Instance = new DeviceScore();

    #region INNER

    /// <summary>
    /// Each row is {version, fill rate, triangle rate}. getDrawPerformance looks for an exact
    /// version in column 0; failing that, getClosedDrawPerformance takes the first row, from the
    /// top, whose version is at or below the one asked for.
    /// </summary>
    int[,] powervrInfo =
        { 
	        {6430,6400,30 },
	        {6230,6000,30 },
	        {554, 2000, 100 },
	        {544, 1300, 55 },
	        {543, 1200, 55 },
	        {545, 500, 40 },
	        {540, 400, 30 },
	        {535, 200, 20 },
	        {531, 150, 15 },
	        {530, 120, 12 },
	        {520, 100, 10 }
        };

    /// <summary>
    /// Indexed by the Tegra number parsed from the renderer, so "tegra 3" selects row {3, 1600, 0}.
    /// </summary>
    int[,] nvidiaInfo =
        {
		    {4, 6400, 0 },
            {3, 1600, 0 },
            {2, 1200, 0 }
        };

    /// <summary>
    /// rankForAdrenoSeries scales scores from this table by 3/5.
    /// </summary>
    int[,] adrenoInfo =
        {
            {420, 10000, 0 },
            {330, 6000, 0 },
            {320, 3200, 0 },
            {305, 800, 80 },
            {302, 600, 80 },
            {230, 2500, 125 },
            {225, 2400, 125 },
            {220, 1600, 88 },
            {205, 540, 57 },
            {203, 600, 50 },
            {200, 245, 42 }
        };

    int[,] maliInfo =
        {
            {760, 10000, 0 },
            {720, 10000, 0 },
            {678, 8000, 0 },
            {658, 8000, 0 },
            {628, 6000, 0 },
            {624, 6000, 0 },
            {622, 5000, 0 },
            {604, 5000, 0 },
            {450, 1100, 50 },
            {400, 400, 30 },
            {300, 300, 30 },
            {200, 275, 16 }
        };

    /// <summary>
    /// For versions 800 and 1000, rankForVivanteGCSeries adjusts these rates further according to
    /// the renderer's suffix.
    /// </summary>
    int[,] gcInfo =
        {
            {4000, 2500, 200 },
            {2000, 1250, 100 },
            {1000, 650, 50 },
            {800, 325, 35 },
            {400, 150, 15 }
        };

    // 设备性能等级
    int _devicePerformanceRank = -1;
    #endregion

    /// <summary>
    /// Computes the score on the first call and returns the cached value afterwards, unless
    /// estimateRankWithFpsInTestScence has replaced it.
    /// </summary>
    public int GetScore()
    {
        if (_devicePerformanceRank != -1)
            return _devicePerformanceRank;

        _devicePerformanceRank = estimateRank();
        return _devicePerformanceRank;
    }

    #region

    /// <summary>
    /// Storage is capped at 500 and graphics memory is clamped to 0–500. The CPU term divides the
    /// maximum frequency by 1024 (integer division), multiplies by the core count clamped to 1–12
    /// and by the multi-core discount, then is capped at half the GPU term. Example: 2048000 with 4
    /// cores gives 2000 × 4 × 0.7 = 5600. With a GPU term of 3600 the cap cuts the CPU term to
    /// 1800, so the total is 500 + 500 + 1800 + 3600 = 6400.
    /// </summary>
    public int estimateRank()
    {
        int score = 0;

        score += Mathf.Min(500, (int)Device.GetRomTotleMemSize());
        score += Mathf.Clamp(SystemInfo.graphicsMemorySize, 0, 500);
        int coreCnt = Mathf.Clamp(SystemInfo.processorCount, 1, 12);
        int cpu = (int)(((Device.GetCpuMaxFre() / 1024) * coreCnt) * discountForMultiCore(coreCnt));
        string renderer = SystemInfo.graphicsDeviceName;
        int gpu = estimateRankForRenderer(renderer);
        // An unrecognised renderer, or any lookup that produced 0, is scored as 1000, which puts
        // the CPU cap at 500.
        if (gpu == 0)
            gpu = 1000;
        cpu = Mathf.Min(cpu, gpu / 2);
        score += cpu;
        return score + gpu;
    }

    /// <summary>
    /// Builds a debug text of the same terms. The CPU part divides by 1024f and uses the unclamped
    /// processor count, and graphics memory is printed unclamped, so the numbers can differ from
    /// those estimateRank adds. Output looks like "SM:500 GM:512 CPU:1800 GPU:3600".
    /// </summary>
    public string getRankInString()
    {
        string result = "SM:" + Mathf.Min(500f, Device.GetRomTotleMemSize());
        result += " GM:" + SystemInfo.graphicsMemorySize;

        string renderer = SystemInfo.graphicsDeviceName;
        int gpu = estimateRankForRenderer(renderer);
        if (gpu == 0)
        {
            gpu = 1000;
        }

        int cpu = (int)((Device.GetCpuMaxFre() / 1024f) * SystemInfo.processorCount * discountForMultiCore(SystemInfo.processorCount));
        cpu = Mathf.Min(cpu, gpu / 2);
        result += " CPU:" + cpu;

        return result + " GPU:" + gpu;
    }

    /// <summary>
    /// Vendors are tested in this order, so a name matching an earlier keyword never reaches a
    /// later test, and the short "gc" test runs after all the named vendors. With no name match,
    /// Unity's pixel fill rate is used when it is not -1; with one core rankWith returns it
    /// unchanged. Otherwise the GPU is logged and 0 is returned.
    /// </summary>
    int estimateRankForRenderer(string renderer)
    {
        string lowcaseRenderer = renderer.ToLower();
        if (lowcaseRenderer.Contains("powervr") || lowcaseRenderer.Contains("power vr"))
        {
            return rankForPowerVRSeries(lowcaseRenderer);
        }
        else if (lowcaseRenderer.Contains("adreno"))
        {
            return rankForAdrenoSeries(lowcaseRenderer);
        }
        else if (lowcaseRenderer.Contains("geforce") ||
                 lowcaseRenderer.Contains("tegra"))
        {
            return rankForGeforceSeries(lowcaseRenderer);
        }
        else if (lowcaseRenderer.Contains("mali"))
        {
            return rankForMaliSeries(lowcaseRenderer);
        }
        else if (lowcaseRenderer.Contains("gc"))
        {
            return rankForVivanteGCSeries(lowcaseRenderer);
        }
        else if (SystemInfo.graphicsPixelFillrate != -1)
        {
            return rankWith(1, SystemInfo.graphicsPixelFillrate, 0);
        }
        else
        {
            Debug.LogError("Unknown GPU:" + renderer);
        }

        return 0;
    }

    /// <summary>
    /// Computes (n + 3) / (n + 1) / 2: 1 core gives 1.0, 2 give 0.833, 4 give 0.7 and 8 give 0.611.
    /// The factor moves toward 0.5 as n grows, so each extra core adds less.
    /// </summary>
    static float discountForMultiCore(float coreNum)
    {
        return (coreNum + 3) / (coreNum + 1) * 1 / 2;
    }

    /// <summary>
    /// Adds the fill and triangle rates, then scales by the discounted core count. For example,
    /// fill 6000, triangle 0 and 6 cores give 6000 × 6 × 0.642857, about 23142.
    /// </summary>
    static int rankWith(int gpuCoreNum, int pixelFillrate, int triangleRate)
    {
        return (int)((pixelFillrate + triangleRate) * gpuCoreNum * discountForMultiCore(gpuCoreNum));
    }

    /// <summary>
    /// Reads the number after "vr" as the version. If at least three characters remain after it, it
    /// skips two characters and reads a core count, treating 0 as 1.
    /// </summary>
    int rankForPowerVRSeries(string renderer)
    {
        var searchIdx = renderer.IndexOf("vr") + ("vr").Length;
        int vIdx = transferString2IntFrom(renderer, ref searchIdx);

        int gpuCoreNum = 1;
        if (searchIdx + "mp".Length < renderer.Length)
        {
            searchIdx += 2;
            int tempGpu = transferString2IntFrom(renderer, ref searchIdx);
            gpuCoreNum = tempGpu == 0 ? 1 : tempGpu;
        }

        int fillRate = 0;
        int triangleRate = 0;
        if (!getDrawPerformanceForPowerVRVersion(vIdx, ref fillRate, ref triangleRate))
        {
            getClosedDrawPerformance(vIdx, powervrInfo, ref fillRate, ref triangleRate);
        }

        return rankWith(gpuCoreNum, fillRate, triangleRate);
    }

    /// <summary>
    /// Trace for "mali-t628 mp6": scanning from just after "mali" skips "-t", reads 628 and stops
    /// on the space. That index plus 2 is still inside the string, so the index moves past " m" and
    /// 6 is read as the core count. Row 628 gives fill 6000, and rankWith returns about 23142.
    /// </summary>
    int rankForMaliSeries(string renderer)
    {
        var searchIdx = renderer.IndexOf("mali") + ("mali").Length;
        int vIdx = transferString2IntFrom(renderer, ref searchIdx);

        int gpuCoreNum = 1;
        if (searchIdx + "mp".Length < renderer.Length)
        {
            searchIdx += 2;
            int tempGpu = transferString2IntFrom(renderer, ref searchIdx);
            gpuCoreNum = tempGpu == 0 ? 1 : tempGpu;
        }

        int fillRate = 0;
        int triangleRate = 0;
        if (!getDrawPerformance(vIdx, maliInfo, ref fillRate, ref triangleRate))
        {
            getClosedDrawPerformance(vIdx, maliInfo, ref fillRate, ref triangleRate);
        }

        return rankWith(gpuCoreNum, fillRate, triangleRate);
    }

    /// <summary>
    /// Tegra names are looked up by their number in nvidiaInfo. Other GeForce names use fixed
    /// rates: version 16 or above gives 1600/120, and 12 or below gives 1200/71. Versions 13–15
    /// leave both rates at 0, so rankWith returns 0 and estimateRank scores the GPU as 1000.
    /// </summary>
    int rankForGeforceSeries(string renderer)
    {
        int gpuCoreNum = 1;
        int fillRate = 0, triangleRate = 0;
        if (renderer.Contains("tegra"))
        {
            var tegraSearchIdx = renderer.IndexOf("tegra") + ("tegra").Length;
            int tegraVersion = transferString2IntFrom(renderer, ref tegraSearchIdx);
            if (!(getDrawPerformance(tegraVersion, nvidiaInfo, ref fillRate, ref triangleRate)))
            {
                getClosedDrawPerformance(tegraVersion, nvidiaInfo, ref fillRate, ref triangleRate);
            }
        }
        else
        {
            var geforceSearchIdx = renderer.IndexOf("geforce") + ("geforce").Length;
            int geforceVersion = transferString2IntFrom(renderer, ref geforceSearchIdx);
            if (geforceVersion >= 16)
            {
                fillRate = 1600;
                triangleRate = 120;
            }
            else if (geforceVersion <= 12)
            {
                fillRate = 1200;
                triangleRate = 71;
            }
        }

        return rankWith(gpuCoreNum, fillRate, triangleRate);
    }

    /// <summary>
    /// Adreno names carry no core count. For "adreno (tm) 330", 330 is read and gives fill 6000,
    /// rankWith returns 6000, and the final score is 6000 × 3 / 5 = 3600.
    /// </summary>
    int rankForAdrenoSeries(string renderer)
    {
        var searchIdx = renderer.IndexOf("adreno") + ("adreno").Length;

        int type = transferString2IntFrom(renderer, ref searchIdx);

        int gpuCoreNum = 1;
        int fillRate = 0;
        int triangleRate = 0;

        // A version not in the table, such as 306, falls back to the 305 row, {800, 80}.
        if (!getDrawPerformance(type, adrenoInfo, ref fillRate, ref triangleRate))
        {
            getClosedDrawPerformance(type, adrenoInfo, ref fillRate, ref triangleRate);
        }

        int ret = rankWith(gpuCoreNum, fillRate, triangleRate);
        return ret * 3 / 5;//限制一下adreno的评分
    }

    /// <summary>
    /// Suffix adjustments happen after the table lookup and test the end of the whole lowercased
    /// renderer string. For 800, "g+" adds 250/25 and "lp" subtracts 10/30, turning 325/35 into
    /// 315/5. For 1000, a trailing "t" replaces the rates with 2800/200.
    /// </summary>
    int rankForVivanteGCSeries(string renderer)
    {
        var searchIdx = renderer.IndexOf("gc") + ("gc").Length;

        int type = transferString2IntFrom(renderer, ref searchIdx);

        int gpuCoreNum = 1;
        int fillRate = 0;
        int triangleRate = 0;

        if (!getDrawPerformance(type, gcInfo, ref fillRate, ref triangleRate))
        {
            getClosedDrawPerformance(type, gcInfo, ref fillRate, ref triangleRate);
        }

        if (type == 800)
        {
            if (renderer.EndsWith("g+"))
            {
                fillRate += 250;
                triangleRate += 25;
            }
            else if (renderer.EndsWith("lp"))
            {
                fillRate -= 10;
                triangleRate -= 30;
            }
        }
        else if (type == 1000)
        {
            if (renderer.EndsWith("t"))
            {
                fillRate = 2800;
                triangleRate = 200;
            }
        }

        return rankWith(gpuCoreNum, fillRate, triangleRate);

    }

    bool getDrawPerformanceForPowerVRVersion(int version, ref int fillrate, ref int triangelrate)
    {
        return getDrawPerformance(version, powervrInfo, ref fillrate, ref triangelrate);
    }

    /// <summary>
    /// Scans linearly for an exact version in column 0, and the first match wins. When it returns
    /// false, the ref values are left untouched.
    /// </summary>
    bool getDrawPerformance(int version, int[,] info, ref int fillrate, ref int triangelrate)
    {
        bool res = false;

        for (int i = 0; i < info.GetLength(0); i++)
        {
            if (info[i, 0] == version)
            {
                fillrate = info[i, 1];
                triangelrate = info[i, 2];
                res = true;
                break;
            }
        }

        return res;
    }

    /// <summary>
    /// Takes the first row, from the top, whose version is at or below the requested one, and uses
    /// the last row if none qualifies. So for a non-empty table the ref values are always written.
    /// For example, Adreno 100 matches no row, so the last row {200, 245, 42} is used.
    /// </summary>
    void getClosedDrawPerformance(int version, int[,] info, ref int fillrate, ref int triangelrate)
    {
        int lastIdx = info.GetLength(0) - 1;
        for (int i = 0; i <= lastIdx; i++)
        {
            if (version >= info[i, 0] || i == lastIdx)
            {
                fillrate = info[i, 1];
                triangelrate = info[i, 2];
                break;
            }
        }
    }

    /// <summary>
    /// Overwrites the cache, so later GetScore calls return this value instead of the hardware
    /// estimate. 60 fps maps to 1000, so 45 fps gives 750.
    /// </summary>
    public int estimateRankWithFpsInTestScence(float fps)
    {
        _devicePerformanceRank = (int)(fps / 60f * 1000);
        return _devicePerformanceRank;
    }
    #endregion

    #region UTILITY

    /// <summary>
    /// Searchs from the start idx to char any of non-numberic char start.
    /// eg. searchis once from 'idx'{S, D, 4, 3, 0, 2, (space), a, d, r, e, n, o}.
    /// eg. searchis once from 'idx'{S, D, 4, 3, 0, 2, a, d, r, e, n, o}.
    /// </summary>
    /// <returns>Returns the first number found, or 0 if there is none</returns>
    /// <param name="str">String str.</param>
    /// <param name="searchIndex">The start index for searching once; advanced past the number.</param>
    public static int transferString2IntFrom(string str, ref int searchIndex)
    {
        // Skips non-digits until digits start, collects the consecutive digits, and stops at the
        // first non-digit after them. searchIndex ends on that stopping character, or at
        // str.Length, so callers can go on parsing from there. For "adreno (tm) 330" starting at
        // index 6, it returns 330 and leaves searchIndex at 15.
        var charArray = str.ToCharArray();
        var resultSb = new StringBuilder();

        for (var i = searchIndex; i < str.Length; i++)
        {
            var c = charArray[i];
            if (c >= '0' && c <= '9')
            {
                resultSb.Append(c);
            }
            else
            {
                if (resultSb.Length != 0)
                    break;
            }
            searchIndex++;
        }

        if (resultSb.Length != 0)
        {
            return int.Parse(resultSb.ToString());
        }
        else
        {
            return 0;
        }
    }
    #endregion
}
