/* AsmDll: the native library that TheApp calls. SumInt(a, b) returns a + b and SubInt(a, b)
   returns a - b, both on 32-bit ints that wrap as C#'s unchecked int does. */
	.text
	.globl SumInt
	.type SumInt, %function
	.globl SubInt
	.type SubInt, %function
#if defined(__x86_64__)
SumInt:
	leal (%rdi,%rsi), %eax
	ret
SubInt:
	movl %edi, %eax
	subl %esi, %eax
	ret
#elif defined(__aarch64__)
SumInt:
	add w0, w0, w1
	ret
SubInt:
	sub w0, w0, w1
	ret
#else
#error "AsmDll.S has bodies for x86-64 and AArch64 only"
#endif
	.section .note.GNU-stack,"",%progbits
