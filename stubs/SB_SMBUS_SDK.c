/*
 * Stand-in for the SMBus SDK (SB_SMBUS_SDK.dll) and the SOLNOTRA chips on the bus, for running the
 * tool where the hardware is not. One controller; the chips answer at the slave addresses that
 * SB_SMBUS_SDK_DEVICES lists (hex, comma-separated, e.g. "EE,72"), read at each call. Each chip has a
 * 64 KiB register space with a pointer and a 128 KiB flash, kept for the life of the process.
 * SB_SMBUS_SDK_MEM names a file that fills a chip's register space from 0 when it first shows up.
 * Status: 0 is ACK, nonzero is no ACK.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define MEM_SIZE    0x10000
#define FLASH_SIZE  0x20000
#define PAGE_SIZE   128
#define NO_ACK      1

#define XBIEFA0     0x411
#define XBIEFA1     0x412
#define XBIEFA2     0x413
#define XBIEFDO     0x414
#define XBIEFCMD    0x415
#define CHIP_ID_MEMADDR 0x4000

typedef struct
{
    uint16_t ptr;
    uint8_t mem[MEM_SIZE];
    uint8_t flash[FLASH_SIZE];
    uint8_t latch[PAGE_SIZE];
} Chip;

static Chip *chips[256];

static Chip *Find_Chip(uint8_t ctrl, uint8_t addr)
{
    const char *list = getenv("SB_SMBUS_SDK_DEVICES");
    char *end;

    while ((ctrl == 0) && (list != NULL) && (*list != '\0'))
    {
        unsigned long dev = strtoul(list, &end, 16);

        if (end == list)
        {
            break;
        }
        if (dev == addr)
        {
            if (chips[addr] == NULL)
            {
                const char *memPath = getenv("SB_SMBUS_SDK_MEM");
                FILE *f = (memPath != NULL) ? fopen(memPath, "rb") : NULL;

                chips[addr] = calloc(1, sizeof(Chip));
                memset(chips[addr]->flash, 0xFF, FLASH_SIZE);
                memset(chips[addr]->latch, 0xFF, PAGE_SIZE);
                if (f != NULL)
                {
                    fread(chips[addr]->mem, 1, MEM_SIZE, f);
                    fclose(f);
                }
                chips[addr]->mem[CHIP_ID_MEMADDR] = 0x42;
                chips[addr]->mem[CHIP_ID_MEMADDR + 1] = 0x77;
            }
            return chips[addr];
        }
        list = (*end == ',') ? end + 1 : end;
    }
    return NULL;
}

/* Runs a flash command (SOLNOTRA_XBI_CMD) on the address in XBIEFA2:XBIEFA1:XBIEFA0. */
static void Flash_Cmd(Chip *chip, uint8_t cmd)
{
    uint32_t fa = ((chip->mem[XBIEFA2] << 16) | (chip->mem[XBIEFA1] << 8) | chip->mem[XBIEFA0]) % FLASH_SIZE;
    int i;

    switch (cmd)
    {
    case 0x60:  /* chip_erase */
        memset(chip->flash, 0xFF, FLASH_SIZE);
        break;
    case 0x80:  /* clear_HVPL */
        memset(chip->latch, 0xFF, PAGE_SIZE);
        break;
    case 0x02:  /* page_latch */
        chip->latch[fa % PAGE_SIZE] = chip->mem[XBIEFDO];
        break;
    case 0x70:  /* program: flash bits only go from 1 to 0 */
        for (i = 0; i < PAGE_SIZE; ++i)
        {
            chip->flash[fa - (fa % PAGE_SIZE) + i] &= chip->latch[i];
        }
        break;
    case 0x03:  /* read */
    case 0x13:  /* con_read, then the address moves on */
        chip->mem[XBIEFDO] = chip->flash[fa];
        if (cmd == 0x13)
        {
            fa = (fa + 1) % FLASH_SIZE;
            chip->mem[XBIEFA0] = (uint8_t)fa;
            chip->mem[XBIEFA1] = (uint8_t)(fa >> 8);
            chip->mem[XBIEFA2] = (uint8_t)(fa >> 16);
        }
        break;
    }
}

static void Store(Chip *chip, uint8_t data)
{
    chip->mem[chip->ptr] = data;
    if (chip->ptr == XBIEFCMD)
    {
        Flash_Cmd(chip, data);
    }
    chip->ptr++;
}

/* Write commands: 0x01 one byte, 0x02 a word (high byte first), 0x03 a block. */
static uint16_t Write(uint8_t ctrl, uint8_t addr, uint8_t cmd, const uint8_t *data, uint32_t size)
{
    Chip *chip = Find_Chip(ctrl, addr);
    uint32_t i;

    if ((chip == NULL) || (cmd != ((size < 3) ? size : 3)))
    {
        return NO_ACK;
    }
    for (i = 0; i < size; ++i)
    {
        Store(chip, data[i]);
    }
    return 0;
}

/* Read commands are 0x80 plus the count: 0x81 a byte, 0x82 a word, 0x85 five bytes. */
static uint16_t Read(uint8_t ctrl, uint8_t addr, uint8_t cmd, uint8_t *data, uint32_t size)
{
    Chip *chip = Find_Chip(ctrl, addr);
    uint32_t i;

    if ((chip == NULL) || (cmd != 0x80 + size))
    {
        return NO_ACK;
    }
    for (i = 0; i < size; ++i)
    {
        data[i] = chip->mem[chip->ptr++];
    }
    return 0;
}

uint16_t SB_SMS_GetCtrlCountEx(uint16_t *count)
{
    count[0] = 1;
    return 0;
}

uint16_t SB_SMS_QuickCommandEx(uint8_t ctrl, uint8_t addr, int bRead)
{
    return (Find_Chip(ctrl, addr) != NULL) ? 0 : NO_ACK;
}

uint16_t SB_SMS_ReadByteEx(uint8_t ctrl, uint8_t addr, uint8_t cmd, uint8_t *data)
{
    return Read(ctrl, addr, cmd, data, 1);
}

uint16_t SB_SMS_ReadWordEx(uint8_t ctrl, uint8_t addr, uint8_t cmd, uint8_t *data)
{
    return Read(ctrl, addr, cmd, data, 2);
}

uint16_t SB_SMS_ReadBlockEx(uint8_t ctrl, uint8_t addr, uint8_t cmd, uint8_t *data, uint32_t size)
{
    return Read(ctrl, addr, cmd, data, size);
}

uint16_t SB_SMS_WriteByteEx(uint8_t ctrl, uint8_t addr, uint8_t cmd, uint8_t data)
{
    return Write(ctrl, addr, cmd, &data, 1);
}

/* Set_Address (0x00) sets the pointer; Write_Word (0x02) stores the high byte, then the low. */
uint16_t SB_SMS_WriteWordEx(uint8_t ctrl, uint8_t addr, uint8_t cmd, uint16_t data)
{
    uint8_t bytes[2] = { (uint8_t)(data >> 8), (uint8_t)data };
    Chip *chip = Find_Chip(ctrl, addr);

    if ((chip != NULL) && (cmd == 0x00))
    {
        chip->ptr = data;
        return 0;
    }
    return Write(ctrl, addr, cmd, bytes, 2);
}

uint16_t SB_SMS_WriteBlockEx(uint8_t ctrl, uint8_t addr, uint8_t cmd, const uint8_t *data, uint32_t size)
{
    return Write(ctrl, addr, cmd, data, size);
}
